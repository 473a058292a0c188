using UnityEngine;

public class CPlayerRing : MonoBehaviour {
    /// <summary>
    /// Fixed height of the ring; unlike CArrow, setMove moves the transform at once.
    /// </summary>
    public float m_h = 0.01f;
    private Vector3 shadowPos;
	// Use this for initialization
	void Start () {
        shadowPos = new Vector3(-0.164f, m_h, 1.608f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void FixedUpdate()
    {
    }
    public void setMove(ref Vector3 pos)
    {
        shadowPos.x = pos.x;
        shadowPos.z = pos.z;
        this.transform.position = shadowPos;
    }
}
