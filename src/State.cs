/*
 * Base component for states owned by T; OnEnter and OnExit do nothing unless overridden.
 */
using UnityEngine;

public class State<T> : MonoBehaviour {

    private T mOwner;

    public T Owner
    {
        get
        {
            return mOwner;
        }

        set
        {
            mOwner = value;
        }
    }

    public virtual void OnEnter() { }

    public virtual void OnExit() { }

}
