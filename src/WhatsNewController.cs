/*
 * Shows a paged carousel of what unlocked at the player's current level. Each enable runs
 * LoadWhatsNew to collect features from the cloud contentUnlock JSON and cars from CarManager,
 * then CreateItems to instantiate one page per item and chain close handlers, then refreshes the
 * button text, scroll snap and page indicator; disabling destroys the pages. The button steps
 * through pages and on the last one runs closeCallback.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using I2.Loc;
using SimpleJson;

public class WhatsNewController : MonoBehaviour {
	/// <summary>
	/// ID picks the page prefab and must match the strings LoadWhatsNew writes exactly, case
	/// included; data holds the car prefab name for CAR items and is empty otherwise.
	/// </summary>
	public class WhatsNewItem{
		public string ID;
		public string data;
	}

	public GameObject carContentPrefab;
	public GameObject clansContentPrefab;
	public GameObject multiplayerContentPrefab;
	public GameObject friendContentPrefab;
	public GameObject upgradeContentPrefab;
	public GameObject challengesContentPrefab;
	public GameObject timeraceContentPrefab;
	public ScrollSnapHorizontal scrollSnap;
	public TextMeshProUGUI buttonText;
	public Transform contentRoot;
	public PageIndicator pageIndicator;
	/// <summary>
	/// Holds the callback from SetCloseCallback plus one handler per feature page appended in
	/// CreateItems; the set callback runs first.
	/// </summary>
	private System.Action closeCallback;

	/// <summary>
	/// These names are both keys in the contentUnlock JSON and the function names passed to
	/// SetFunctionOpen.
	/// </summary>
	private string multiplayer = "multiplayer";
	private string clans = "clans";
	private string friend = "friend";
	private string upgrade = "upgrade";
	private string challenges = "challenges";
	private string timerace = "timerace";

	private List<WhatsNewItem> whatsNew = new List<WhatsNewItem>();

	void Awake(){
		scrollSnap.onPageChanged += OnPageChanged;
	}

	void OnDestroy(){
		scrollSnap.onPageChanged -= OnPageChanged;
	}

	void OnEnable()
	{
		LoadWhatsNew();

		CreateItems();

		// The button text reads the count LoadWhatsNew just built, so this must follow it.
		UpdateButtonText(0);

		//After CreateItems, Items are available
		scrollSnap.UpdateScrollSnap();
		
		// update page indicator
		pageIndicator.UpdateImages(whatsNew.Count);
	}

	void OnDisable()
	{
		ClearItems();
	}
	
	public void ClearItems()
	{
		// Children are collected first, then destroyed; Destroy takes effect at frame end, so old
		// pages stay children until then.
		List<Transform> childsToRemove = new List<Transform>();
		for (int i = 0; i < contentRoot.childCount; i++)
		{
			childsToRemove.Add(contentRoot.GetChild(i));
		}
		for (int i = 0; i < childsToRemove.Count; i++)
		{
			Destroy(childsToRemove[i].gameObject);
		}
	}

	private void CreateItems(){
		ClearItems();

		for(int i = 0; i < whatsNew.Count; i++){
			if(whatsNew[i].ID == "MULTIPLAYER"){
				GameObject body = Instantiate(multiplayerContentPrefab);
				body.transform.SetParent(contentRoot, false);

				// Each enable appends another handler, so earlier ones stay in the chain unless
				// SetCloseCallback replaces it; calling SetCloseCallback after enabling drops
				// them.
				closeCallback += () =>{
					MenuTutorialController.Instance.SetFunctionOpen(multiplayer);
				};
			}
			if(whatsNew[i].ID == "CLANS"){
				GameObject body = Instantiate(clansContentPrefab);
				body.transform.SetParent(contentRoot, false);
				
				closeCallback += () =>{
					MenuTutorialController.Instance.SetFunctionOpen(clans);
				};
			}
			if(whatsNew[i].ID == "Friend"){
				GameObject body = Instantiate(friendContentPrefab);
				body.transform.SetParent(contentRoot, false);
				
				closeCallback += () =>{
					MenuTutorialController.Instance.SetFunctionOpen(friend);
				};
			}
			if(whatsNew[i].ID == "Upgrade"){
				GameObject body = Instantiate(upgradeContentPrefab);
				body.transform.SetParent(contentRoot, false);
				
				closeCallback += () =>{
					MenuTutorialController.Instance.SetFunctionOpen(upgrade);
				};
			}
			if(whatsNew[i].ID == "Challenges"){
				GameObject body = Instantiate(challengesContentPrefab);
				body.transform.SetParent(contentRoot, false);
				
				closeCallback += () =>{
					MenuTutorialController.Instance.SetFunctionOpen(challenges);
				};
			}
			if(whatsNew[i].ID == "Timerace"){
				GameObject body = Instantiate(timeraceContentPrefab);
				body.transform.SetParent(contentRoot, false);
				
				closeCallback += () =>{
					MenuTutorialController.Instance.SetFunctionOpen(timerace);
				};
			}
			if(whatsNew[i].ID == "CAR"){
				GameObject body = Instantiate(carContentPrefab);
				body.transform.SetParent(contentRoot, false);

				// The local copy gives each car's handler its own name rather than reading
				// whatsNew[i] after the loop ends.
				string carName = whatsNew[i].data;

				body.GetComponent<WhatsNewCarController>().onButtonClick += () =>{
					CarManager.Instance.SetPreviousCar(carName);
					MenuStateController.Instance.OpenMenu(MenuState.GARAGE);
				};

				body.GetComponent<WhatsNewCarController>().SetInfo(whatsNew[i].data);
			}
		}
	}

	// When current page changed
	public void OnPageChanged(int page)
	{
		if(pageIndicator != null)
			pageIndicator.OnPageChanged(page);
		UpdateButtonText(page);
	}

	public void UpdateButtonText(int page)
	{
		// With no items, page 0 is not below -1, so the button reads OK.
		if (page < whatsNew.Count - 1)
			buttonText.text = ScriptLocalization.Get("NEXT");
		else
			buttonText.text = ScriptLocalization.Get("OK");
	}
	
	public void OnButtonClick()
	{
		// With an empty list the first click closes straight away.
		if(scrollSnap.GetTargetPage() < whatsNew.Count - 1)
		{
			Debug.Log("whats new next");
			scrollSnap.NextScreen();
		}
		else
		{
			Debug.Log("close whats new");

			if(closeCallback != null){
				closeCallback();
			}
		}
	}

	/// <summary>
	/// Replaces the whole chain, including feature handlers already added.
	/// </summary>
	public void SetCloseCallback(System.Action callback){
		closeCallback = callback;
	}

	//--------------- read unlocked whats new ----------------
	public void LoadWhatsNew(){

		Debug.Log("load whats new");

		//get unlocked data from cloud
		whatsNew.Clear();

		//get player level
		int level = ExperienceManager.Instance.GetExperienceLevel().currentLevel;
		// When the JSON is missing or empty, only cars are listed.
		string json = CloudPlayerPrefs.SharedInstance.GetString("contentUnlock", string.Empty);
		if(!string.IsNullOrEmpty(json)){
			JsonObject jsonObject = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(json);

			// A feature counts as new only when its unlock level equals the current level, so it
			// shows each time the screen opens while the player stays at that level.
			if(jsonObject.GetJson(multiplayer).GetInt("level", 0) == level){
				WhatsNewItem newItem = new WhatsNewItem();
				newItem.ID = "MULTIPLAYER";
				newItem.data = string.Empty;
				whatsNew.Add(newItem);

				Debug.Log("whats new: multiplayer unlocked");
			}
			
			if(jsonObject.GetJson(clans).GetInt("level", 0) == level){
				WhatsNewItem newItem = new WhatsNewItem();
				newItem.ID = "CLANS";
				newItem.data = string.Empty;
				whatsNew.Add(newItem);
				
				Debug.Log("whats new: clans unlocked");
			}
			
			if(jsonObject.GetJson(friend).GetInt("level", 0) == level){
				WhatsNewItem newItem = new WhatsNewItem();
				newItem.ID = "Friend";
				newItem.data = string.Empty;
				whatsNew.Add(newItem);
				
				Debug.Log("whats new: friend unlocked");
			}
			
			if(jsonObject.GetJson(upgrade).GetInt("level", 0) == level){
				WhatsNewItem newItem = new WhatsNewItem();
				newItem.ID = "Upgrade";
				newItem.data = string.Empty;
				whatsNew.Add(newItem);
				
				Debug.Log("whats new: upgrade unlocked");
			}
			
			if(jsonObject.GetJson(challenges).GetInt("level", 0) == level){
				WhatsNewItem newItem = new WhatsNewItem();
				newItem.ID = "Challenges";
				newItem.data = string.Empty;
				whatsNew.Add(newItem);
				
				Debug.Log("whats new: challenges unlocked");
			}
			
			if(jsonObject.GetJson(timerace).GetInt("level", 0) == level){
				WhatsNewItem newItem = new WhatsNewItem();
				newItem.ID = "Timerace";
				newItem.data = string.Empty;
				whatsNew.Add(newItem);
				
				Debug.Log("whats new: timerace unlocked");
			}
		}
		
		// Cars are added after features, so their pages follow the feature pages.
		List<CarInfo> carsUnlocked = CarManager.Instance.GetCarsByLevel(level);
		for(int i = 0; i < carsUnlocked.Count; i++){
			WhatsNewItem newItem = new WhatsNewItem();
			newItem.ID = "CAR";
			newItem.data = carsUnlocked[i].prefabName;
			whatsNew.Add(newItem);
			
			Debug.Log("whats new: car unlocked" + carsUnlocked[i].carDisplayName);
		}
	}

	/// <summary>
	/// Reflects the list from the last LoadWhatsNew and is false until that has run.
	/// </summary>
	public bool IsAnythingNew(){
		return whatsNew.Count > 0;
	}
}
