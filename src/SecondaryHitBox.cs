/*
 * Extra clickable collider that hands clicks on to kActual through PlayerManager.Interact.
 */
using UnityEngine;

public class SecondaryHitBox : IInteractive, IClickable {
    
    public IInteractive kActual;

    public override bool OnClick()
    {
        Singleton<PlayerManager>.Instance.Interact(kActual.gameObject);
		return false;
    }
}
