/*
 * Abstract spell base with an overridable settable name and a bool Interrupt(Wand) every concrete
 * subclass must implement.
 */
using UnityEngine;

public abstract class Spell {

    public virtual string SpellName { get; set; }

    public abstract bool Interrupt(Wand wand);

}
