/*
 * Base receiver for button, prompt and result callbacks. Every method is an empty virtual, so a
 * subclass overrides only the events it handles and the rest are ignored.
 */
using UnityEngine;

public class UIRootControl : MonoBehaviour
{
	public virtual void ButtonClick(string btnName)
	{
		return;
	}

	public virtual void ButtonClick(string btnName, GameObject gameObject)
	{
		return;
	}

	public virtual void ButtonClickCheck(string btnName)
	{
		return;
	}

	public virtual void ButtonClickCheck(string btnName, GameObject gameObject)
	{
		return;
	}

	public virtual void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
	{
		return;
	}
	
	//押竞技结果检验
	public virtual void MatchResultResponse(string buttonName)
	{
		return;
	}

	//获取非重生球员后弹出升级ui的响应函数
	public virtual void LevelUpResponse(string buttonName)
	{
		return;
	}

	public virtual void  ButtonPressEvent(string name, bool bPressed, GameObject go = null)
	{
		return;
	}
}
