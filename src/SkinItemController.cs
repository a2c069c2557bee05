/*
 * One selectable paint entry in the garage skin list. InitSkin stores its name, price and id and
 * colours the background and optional pattern. UpdateSkin toggles the lock, selected, border and
 * highlight objects, and a click passes the item to OnSelectCallBack. For skin 1 during the
 * car-skin tutorial step, it also registers so the tutorial pointer can be placed over it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkinItemController: MonoBehaviour{
	public GameObject lockIcon;
	public GameObject selected;
	public GameObject highLight;
	public GameObject borders;
	public Button selectButton;
	public string paintName;
	public int price;
	public int skinID;
	public VertexImage bg;
	public Image pattern;	
	/// <summary>
	/// Assigned by the owning list and cleared in OnDestroy.
	/// </summary>
	public Action<SkinItemController> OnSelectCallBack;

	void Awake()
	{
		if( null!=selectButton)
			selectButton.onClick.AddListener(OnSelectSkilItem);
	}

	void OnDestroy()
	{
		OnSelectCallBack = null;
		if( null!=selectButton)
			selectButton.onClick.RemoveListener(OnSelectSkilItem);
		if( null!=MenuTutorialController.Instance)
			MenuTutorialController.Instance.garageSkinItemShowCallBack -= ShowTutorialClick;
	}

	public void InitSkin(string name, int price, int skinID, Color c,Sprite patternSprite,Color patternColor)
    { 
		if(null!=patternSprite)
		{
			pattern.gameObject.SetActive(true);
			pattern.sprite=patternSprite;
			pattern.color=patternColor;
		}
		else
		{
			pattern.gameObject.SetActive(false);
		}

        paintName = name;
		this.price = price;
		this.skinID = skinID;
		bg.color = c;	

		// Matches only when the tutorial is not skipped, the "before" key is 1 and the car-skin
		// key is still 0; removing before adding keeps a single subscription if InitSkin runs
		// again.
		if (!MenuTutorialController.Instance.SkipTutorial && skinID == 1
			&& CloudPlayerPrefs.Instance.GetInt(MenuTutorialController.Instance.TutorialKeyCarSkinBefore, 0) == 1
			&& CloudPlayerPrefs.Instance.GetInt(MenuTutorialController.Instance.TutorialKeyCarSkin, 0) == 0)
		{
			MenuTutorialController.Instance.garageSkinItemShowCallBack -= ShowTutorialClick;
			MenuTutorialController.Instance.garageSkinItemShowCallBack += ShowTutorialClick;
		}
	}

	void ShowTutorialClick()
	{
		CarPaintController paintController = gameObject.GetComponentInParent<CarPaintController>();
		paintController.tutorialObjItem.SetActive(true);
		paintController.tutorialObjItem.transform.position = gameObject.transform.position;
		// Unsubscribes after the first call, so the pointer is placed once per registration.
		MenuTutorialController.Instance.garageSkinItemShowCallBack -= ShowTutorialClick;
	}

	public void UpdateSkin(bool locked, bool selected, bool preview)
    {
		lockIcon.SetActive(locked);
		this.selected.SetActive(selected);
		// Border and highlight are exclusive: preview shows the highlight and hides the border.
		borders.SetActive(!preview);
		highLight.SetActive(preview);
	}

	void OnSelectSkilItem()
	{
		if (OnSelectCallBack != null)
			OnSelectCallBack (this);
	}

}
