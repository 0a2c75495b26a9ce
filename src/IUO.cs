/*
 * Base component for usable objects whose virtual hooks do nothing, with Condition accepting any
 * creature. While target holds a creature, FixedUpdate calls OnStay every physics step.
 */
using UnityEngine;

[System.Serializable]
[SerializeField]
public class IUO : MonoBehaviour, IUObject
{
    private Creature _creature;

    public UsableObject UO;

    public Creature target
    {
        set
        {
            _creature = value;
        }
        get
        {
            return _creature;
        }
    }

    private void FixedUpdate()
    {
        if(_creature != null)
            OnStay();
    }

    public virtual void Initialize()
    {
    }

    public virtual bool Condition(Creature t)
    {
        return true;
    }

    public virtual void OnStay()
    {
    }

    public virtual void OnUse()
    {
    }

    public virtual void OnExit()
    {
    }
}
