/*
 * Options menu for a single race whose Unity lifecycle hooks are empty.
 */
using UnityEngine;

public class SingleRaceOptionsController : BaseMenuController{

	void Start(){
		
	}

	void OnEnable(){
		
	}

	void OnDisable(){
		
	}
}
