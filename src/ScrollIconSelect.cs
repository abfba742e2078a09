/*
 * Adds nothing to CreatureBehaviourClick; Start and Update only call the base versions.
 */
using UnityEngine;

public class ScrollIconSelect : CreatureBehaviourClick {

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }
}
