/*
 * Builds the league list screen once on Start by instantiating the prefab for each league under
 * leagueRoot and handing it its LeagueDef through LeagueHeaderController.UpdateLeague. Clear
 * destroys every child of leagueRoot.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeagueViewController : BaseMenuController
{
    public GameObject leagueListPrefab;
    public Transform leagueRoot;

    // Use this for initialization
    void Start()
    {
        // Populate the league list
        List<LeagueDef> leagueList = LeagueManager.Instance.leagues;
        for (int i = 0; i < leagueList.Count; i++)
        {
            GameObject leagueItem = GameObject.Instantiate(leagueListPrefab);
            // Passing false keeps the prefab's local layout instead of its world position.
            leagueItem.transform.SetParent(leagueRoot, false);

            LeagueHeaderController controller = leagueItem.GetComponent<LeagueHeaderController>();
            controller.UpdateLeague(leagueList[i]);
        }

    }

    void Clear()
    {
        // Children are gathered into a list first, so destroying them does not change the
        // hierarchy that is being enumerated.
        List<GameObject> toDestroy = new List<GameObject>();
        foreach (Transform child in leagueRoot)
        {
            toDestroy.Add(child.gameObject);
        }

        foreach (GameObject child in toDestroy)
        {
            Destroy(child);
        }
    }
}
