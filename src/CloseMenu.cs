using UnityEngine;

/// <summary>
/// Hides the MenuButton object when this object is clicked.
/// </summary>
public class CloseMenu : MonoBehaviour {
    
    public GameObject MenuButton;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
    }

    void OnClick()
    {
        MenuButton.SetActive(false);
    }
}
