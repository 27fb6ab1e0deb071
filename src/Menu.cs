/*
 * Base class for the menus MenuControl drives: subclasses override DrawPlayGUI for their play-time
 * open button and DrawMenuGUI for drawing themselves while current. It keeps a two-step history of
 * touch finger ids so a new press can be told apart from one already seen, lets CheckOverlap test
 * whether a linked menu claimed the same finger, and holds the hide and draw-allow flags.
 */
using UnityEngine;

public class Menu : MonoBehaviour {
	int _twoLastsFId = -1;
	public int twoLastsFId{get{return _twoLastsFId;}}
	int _lastFId = -1;
	public int lastFId
	{
		get{
			return _lastFId;
		}
		// Every assignment, even of the same value, shifts the old id into twoLastsFId; for
		// example, -1 then 3 counts as a new press, while 3 then 3 does not.
		set{
			_twoLastsFId = _lastFId;
			_lastFId = value;
		}
	}
	public Menu[] overlapMenus = new Menu[0];
	protected bool canDraw = true;
	bool _isHidden = false;
	public bool isHidden{get{return _isHidden;}}
	public virtual bool DrawPlayGUI(){return false;}
	public virtual Menu DrawMenuGUI(){return null;}
	public virtual void ForceStartDraw(){}
	public bool CheckOverlap()
	{
		// An id of -1 means no finger, so it never overlaps.
		if(lastFId < 0)return false;
		for(int i=0;i<overlapMenus.Length;i++)
		{
			if(overlapMenus[i] == null)continue;
			if(overlapMenus[i].lastFId == lastFId || overlapMenus[i].twoLastsFId == lastFId)
			return true;
		}
		return false;
	}
	public void DisallowDraw()
	{
		canDraw = false;
	}
	public void AllowDraw()
	{
		canDraw = true;
	}
	public void Show()
	{
		_isHidden = false;
	}
	public void Hide()
	{
		_isHidden = true;
	}
}
