/*
 * Single scene-wide controller deciding which menu is open. With no menu open, OnGUI lets each
 * menu draw its play-time button and opens the first that asks; otherwise it draws only the
 * current menu and replaces it with whatever that menu returns, where null closes it. Opening
 * pauses the game and plays menuAudio, and closing resumes the game and stops it. Update opens or
 * toggles menus from input buttons paired with menus by index.
 */
using UnityEngine;

public class MenuControl : MonoBehaviour {
	Menu _curMenu = null;
	public Menu curMenu {get{return _curMenu;}}
	public Menu[] menus = new Menu[0];
	public string [] buttons = new string[0];
	public AudioSource menuAudio; 

	public static MenuControl use;

	/// <summary>
	/// A second instance removes this component and leaves the first in use.
	/// </summary>
	public void Awake(){
		if(use != null && use != this){
			Debug.LogError("There can be only one MenuControl");
			Destroy(this);
			return;
		}
		use = this;
	}

	public void OnGUI()
	{	
		if(LoadingScreen.isLoading == true)return;
		if(curMenu == null)
		{
			DrawPlayGUIs();
		}
		else
		{
			DrawMenuGUI();
		}
	}
	public void Update()
	{
		// Only indexes present in both arrays are checked; an empty button name or a missing menu
		// skips that pair.
		for(int i=0; i<buttons.Length && i< menus.Length;i++)
		{
			if(buttons[i].Length > 0 && menus[i] != null)
			if(Input.GetButtonDown(buttons[i]))
			{
				// Pressing the open menu's button closes it; pressing another button switches to
				// that menu, calling ForceStartDraw first.
				if(curMenu == menus[i])
				{
					StopMenuDraw();
				}
				else
				{
					_curMenu = menus[i];
					curMenu.ForceStartDraw();
					StartMenuDraw();
				}
			}
		}
	}
	void DrawPlayGUIs()
	{
		for(int i=0;i<menus.Length;i++)
		{
			if(menus[i] != null)
			{
				if(menus[i].DrawPlayGUI())
				{
					// Once a menu has opened, later menus in this pass still draw their buttons
					// but cannot replace it.
					if(curMenu == null)
					{
						_curMenu = menus[i];
						StartMenuDraw();
					}
				}
			}
		}
	}
	void DrawMenuGUI()
	{
		if(curMenu != null)
		{
			_curMenu = curMenu.DrawMenuGUI();
		}
		if(curMenu == null)
		{
			StopMenuDraw();
		}
	}
	
	void StartMenuDraw()
	{
		GamePauser.Pause();
		menuAudio.Play();
	}
	void StopMenuDraw()
	{
		_curMenu = null;
		GamePauser.Resume();
		menuAudio.Stop();
	}

	public static bool MenuIsActive(string menuName)
	{
		if(use == null) return false;
		return use.CheckActiveMenu(menuName);
	}
	
	public bool CheckActiveMenu(string menuName)
	{
		if(curMenu == null)return false;
		// Compared case-insensitively with the menu's GameObject name.
		return menuName.ToLower() == curMenu.name.ToLower();
	}
}
