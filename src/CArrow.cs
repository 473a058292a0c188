/*
 * Ground marker at height m_h that turns to a planar direction; setMove only stores the target,
 * and the next FixedUpdate applies it once.
 */
using UnityEngine;

public class CArrow :MonoBehaviour {
    public float m_h = 0.03f;
    private Vector3 shadowPos;
    private Vector2 m_direction;
    private bool bMove = false;
	void Start () {
        shadowPos = new Vector3(-0.164f, m_h, 1.608f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void FixedUpdate()
    {
        if (bMove)
        {
            // The 2D direction maps x to world x and y to world z.
            this.transform.forward = new Vector3(m_direction.x, 0, m_direction.y);
            this.transform.position = shadowPos;
            bMove = false;
        }
    }
    public void setMove(ref Vector3 pos, ref Vector2 dir)
    {
        shadowPos.x = pos.x;
        shadowPos.z = pos.z;
        m_direction = dir;
        bMove = true;
    }
}
