/*
 * Fills one car page of the what's-new carousel and forwards its button press. SetInfo looks the
 * car up by name, shows its localized display name and instantiates its prefab in the preview;
 * OnButtonClick raises onButtonClick when anything has subscribed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WhatsNewCarController : MonoBehaviour {
	public TextMeshProUGUI carName;
	public CarPreviewController carPreview;
	public event System.Action onButtonClick;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetInfo(string carName){
		CarInfo car = CarManager.Instance.GetCarByName(carName);
		this.carName.text = I2.Loc.ScriptLocalization.Get(car.carDisplayName);
		this.carPreview.ShowSelectedCar = false;
		this.carPreview.InstantiateCar(car.prefabName, 0, true);
	}

	public void OnButtonClick(){
		Debug.Log("pressed car button");

		if(onButtonClick != null){
			onButtonClick();
		}
	}
}
