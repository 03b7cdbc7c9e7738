/*
 * Drives in and out transitions on an optional Animator and an optional PivotOut on the same
 * object, setting the In and StartIn parameters and the pivot state. An object marked defaultIn
 * transitions in during Awake.
 */
using UnityEngine;

public class UITransition : MonoBehaviour
{
    Animator anim;
    PivotOut pivot;

    [SerializeField]
    private bool defaultIn;

    public bool screenControlled = true;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        pivot = GetComponent<PivotOut>();

        if (defaultIn)
        {
            In();
        }

        if (anim != null)
        {
            anim.logWarnings = false;
        }
    }

    public void SetIn(bool state, bool startIn = false)
    {
        if (state)
        {
            In(startIn);
        }
        else 
        {
            Out(startIn);
        }
    }

    public virtual void In(bool startIn = false)
    {
        if (anim != null)
        {
            anim.SetBool("In", true);
            anim.SetBool("StartIn", startIn);
        }

        if (pivot != null)
        {
            pivot.SetIn(true);
        }
    }

    public virtual void Out(bool startIn = false)
    {
        if (anim != null)
        {
            anim.SetBool("In", false);
            // StartIn is always cleared on the way out, whatever startIn is passed.
            anim.SetBool("StartIn", false);
        }

        if (pivot != null)
        {
            pivot.SetIn(false);
        }
    }
}
