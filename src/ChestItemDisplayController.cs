/*
 * Shows one chest reward as a car part, a car skin or a currency amount. The three Show methods
 * switch shared objects on and off, and each leaves some of them untouched, so what is visible
 * depends on earlier calls as well as the latest one. The part and skin views put a car into the
 * CarPreviewController on partRoot and render it once as a static image at a fixed rotation.
 */
using UnityEngine;
using TMPro;

public class ChestItemDisplayController : MonoBehaviour {

	public TextMeshProUGUI titleText;
	public TextMeshProUGUI amountText;
	public UnityEngine.UI.Image currencyIconImage;
	public UnityEngine.UI.Image currencyImage;
	public UnityEngine.UI.Image partImage;

	public SkinItemController skinItem;
	public GameObject partRoot;

	public Transform backEffect;
    public float rotateSpeed;

    public GameObject angleRoot;
    public Animator animator;

    public GameObject NormalBGRoot;
    public GameObject PartBGRoot;
    public TextMeshProUGUI titlePartText;

    public GameObject LiuGuangObjectBG;
    public GameObject LiuGuangObject;

    void Test()
	{
		partRoot.GetComponent<RenderImageRaw>().SetStaticRender();
    }

	public void ShowPart(string carName, CarManager.CarPart partType, string name, bool isNew)
	{
        // The LiuGuang objects and the part background are shown for parts. ShowCurrency hides
        // them again, and ShowSkin leaves them as they were.
        LiuGuangObjectBG.SetActive(true);
        LiuGuangObject.SetActive(true);

        PartBGRoot.SetActive(true);
        NormalBGRoot.SetActive(false);

        angleRoot.SetActive(false);

        // The car is instantiated fresh here, while ShowSkin only updates an existing preview to
        // the given skin.
        partRoot.GetComponent<CarPreviewController>().InstantiateCar(carName, 0, true);

        partRoot.GetComponent<CarPreviewController>().SetFixedRotation(80f);
		partRoot.GetComponent<RenderImageRaw>().SetStaticRender();
		partImage.gameObject.SetActive(true);
		skinItem.gameObject.SetActive(false);
		partImage.sprite = CarManager.Instance.GetPartSprite(partType);
		amountText.text = name;
		partRoot.SetActive(true);
		currencyImage.gameObject.SetActive(false);

        // A new part gets a localized NEW title on the part background; a repeated part hides that
        // background and the main title.
        if(isNew)
        {
            currencyIconImage.gameObject.SetActive(false);
            titlePartText.text = I2.Loc.ScriptLocalization.Get("NEW");
        }
        else
        {
            PartBGRoot.SetActive(false);
            currencyIconImage.gameObject.SetActive(false);
            titleText.gameObject.SetActive(false);
        }
		     
	}

	public void ShowSkin(string carName, int skinID, bool isNew)
	{
        angleRoot.SetActive(false);
        partRoot.GetComponent<CarPreviewController>().UpdateCar(carName, skinID);
		partRoot.GetComponent<CarPreviewController>().SetFixedRotation(80f);
		partRoot.GetComponent<RenderImageRaw>().SetStaticRender();
		partImage.gameObject.SetActive(false);
		skinItem.gameObject.SetActive(true);
		CarInfo info = CarManager.Instance.GetCarByName(carName);
		CarSkinDef def = info.GetSkin(skinID);
		// The skin swatch is built from the car's skin definition: base color, pattern sprite and
		// pattern color.
		skinItem.InitSkin(string.Empty, 0, skinID, def.baseColor, def.patternSprite, def.patternColor);
		skinItem.UpdateSkin(false, false, false);
		titleText.text = I2.Loc.ScriptLocalization.Get(info.carDisplayName) + " skin: " + info.GetSkin(skinID).friendlyName;
		partRoot.SetActive(true);
		currencyImage.gameObject.SetActive(false);
        		
        if(isNew)
        {
            currencyIconImage.gameObject.SetActive(false);
            amountText.text = "<color=green>" + I2.Loc.ScriptLocalization.Get("NEW") + "</color>";
        }
        else
        {
            // titleText is re-activated only in ShowCurrency, so after a repeated skin it stays
            // hidden until a currency is shown.
            titleText.gameObject.SetActive(false);
        }
    }

	public void ShowCurrency(string name, int add, CurrencyManager.CurrencyType type, bool bIsShowX2 = false)
	{
        //背景特效隐藏

        LiuGuangObjectBG.SetActive(false);
        LiuGuangObject.SetActive(false);

        PartBGRoot.SetActive(false);
        NormalBGRoot.SetActive(true);

        // The angle root appears only when bIsShowX2 is set.
        if(bIsShowX2)
        {
            angleRoot.SetActive(true);
        }
        else
        {
            angleRoot.SetActive(false);
        }

        // Transform.Find with a slash path walks the child hierarchy. If
        // DisplayRoot/ChetsItem/DuplicateRoot is missing it returns null, and the next line
        // throws.
        Transform DisplayRoot = this.gameObject.transform.Find("DisplayRoot/ChetsItem/DuplicateRoot");
        DisplayRoot.gameObject.SetActive(false);

        partRoot.SetActive(false);

		titleText.gameObject.SetActive(true);
		titleText.text = name;
		amountText.text = add.ToString();

        //currency icon
        currencyIconImage.gameObject.SetActive(true);

		currencyIconImage.sprite = CurrencyManager.Instance.GetCurrencyIcon(type);
		currencyImage.gameObject.SetActive(true);
		currencyImage.sprite = CurrencyManager.Instance.GetCurrencySprite(type);
	}

	public void Hide()
	{
		partRoot.SetActive(false);
	}

    public void Update()
    {
        // Rotates around z by rotateSpeed degrees per second; for example, 90 gives a quarter turn
        // each second.
        backEffect.Rotate(new Vector3(0, 0, Time.deltaTime * rotateSpeed));

    }
}
