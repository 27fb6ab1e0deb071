/*
 * Cages this character itself once its KnockOut health drops to zero or below. The capture runs
 * only once, guarded by didCapture: it locks the knockout, spawns the cage at the character's
 * position, sends CaptureIt with this character, drops an item if one is set, and adds a Monkey to
 * the inventory.
 */
using UnityEngine;

public class CaptureSelf : Action 
{
    public KnockOut knockOut;
    public DropItem dropItem;
    public GameObject cage;
    
    private bool didCapture = false;
    
    public void Update()
    {
        if (!CanDoAction())
            return;
        
        if (knockOut == null || !knockOut.isActive)
            return;
        
        if (didCapture)
            return;
        
        if (knockOut.health <= 0)
        {
            didCapture = true;
            knockOut.LockForBlackOut();
            
            GameObject cageObject = (GameObject)Instantiate(
                            cage, behaviourControl.position, Quaternion.identity);
            cageObject.SendMessage("CaptureIt", behaviourControl, 
                            SendMessageOptions.DontRequireReceiver);
            if (dropItem != null)
            {
                dropItem.DropSomething();
            }
            
            Inventory.AddItem(ItemType.Monkey);
        }
    }
}
