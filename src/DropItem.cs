/*
 * Drops an item from the named drop class at the character's position.
 */
using UnityEngine;

public class DropItem : Action 
{
    public string dropClass = string.Empty;
    
    public void DropSomething()
    {
        DropClassHolder.DropItem(dropClass, behaviourControl.position);
    }
}
