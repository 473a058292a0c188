using UnityEngine;

/// <summary>
/// Toggles the MenuButton object on and off each time this object is clicked.
/// </summary>
public class ClickMenuButton : MonoBehaviour {

    public GameObject MenuButton;

	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnClick()
    {
        if (!MenuButton.activeSelf)
        {
            MenuButton.SetActive(true);
        }
        else
        {
            MenuButton.SetActive(false);
        }
    
    }
}
