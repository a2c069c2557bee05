/*
 * A test menu that maps a button index to one of sixteen fixed ad unit ID strings and saves the
 * choice in PlayerPrefs under a single key. It shows the stored value in a label and can trigger
 * an interstitial through MyAdManager. The label is read back from PlayerPrefs both on Awake and
 * after each selection, so it shows the stored value rather than the last click.
 */
using UnityEngine;
using UnityEngine.UI;

public class ADMenu : BaseMenuController {

	public Text labelID;

	private string _saveAdIdKey = "saveAdId";

	void Awake(){
		ShowSeletID ();
	}

	/// <summary>
	/// Raises the click select AD identifier event.
	/// </summary>
	/// <param name="index">Index.</param>
	public void OnClickSelectADId(int index){
		// Indexes outside 1 to 16 fall through to default and leave id empty. An error is logged,
		// but the empty string still overwrites the previously stored ID.
		string id = string.Empty;
		switch (index) {

		case 1:
			id = "ca-app-pub-0000000000000000/0000000001";
			break;
		case 2:
			id = "ca-app-pub-0000000000000000/0000000002";
			break;
		case 3:
			id = "ca-app-pub-0000000000000000/0000000003";
			break;
		case 4:
			id = "ca-app-pub-0000000000000000/0000000004";
			break;
		case 5:
			id = "ca-app-pub-0000000000000000/0000000005";
			break;
		case 6:
			id = "ca-app-pub-0000000000000000/0000000006";
			break;
		case 7:
			id = "ca-app-pub-0000000000000000/0000000007";
			break;
		case 8:
			id = "ca-app-pub-0000000000000000/0000000008";
			break;
		case 9:
			id = "ca-app-pub-0000000000000000/0000000009";
			break;
		case 10:
			id = "ca-app-pub-0000000000000000/0000000010";
			break;
		case 11:
			id = "ca-app-pub-0000000000000000/0000000011";
			break;
		case 12:
			id = "ca-app-pub-0000000000000000/0000000012";
			break;
		case 13:
			id = "ca-app-pub-0000000000000000/0000000013";
			break;
		case 14:
			id = "ca-app-pub-0000000000000000/0000000014";
			break;
		case 15:
			id = "ca-app-pub-0000000000000000/0000000015";
			break;
		case 16:
			id = "ca-app-pub-0000000000000000/0000000016";
			break;
		default:
			break;

		}

		if (id == string.Empty) {
			Debug.LogError ("广告id是空");
		}
		PlayerPrefs.SetString (_saveAdIdKey, id);

		ShowSeletID ();
	
	}

	private void ShowSeletID(){
		string id = PlayerPrefs.GetString (_saveAdIdKey);
		labelID.text = "你当前选择的ID是:  " + id;
	}


	/// <summary>
	/// Raises the show interstitial event.
	/// </summary>
	public void OnShowInterstitial(){

		MyAdManager.Instance.ShowInterstitial (null, true);

	}
}
