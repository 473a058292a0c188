using UnityEngine;

/// <summary>
/// The note: a message that closes itself after its time.
/// </summary>
public class NoteUI : MonoBehaviour
{
    private float showTime;

    public void Show(string msg, float time)
    {
        transform.Find("Lb_Msg").GetComponent<UILabel>().text = msg;
        showTime = time;
    }

    void Update()
    {
        showTime -= Time.deltaTime;
        if (showTime <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
