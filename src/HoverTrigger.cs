/*
 * Fires OnHover once after Hover has been called in enough consecutive frames; Update resets the
 * count after any frame with no Hover call.
 */
using UnityEngine;

public abstract class HoverTrigger : MonoBehaviour {

    protected int hoverTimeout = 40;
    
    protected int hover = 0;
    protected bool hovering = false;
    protected bool hoverTriggered = false;

    public virtual void Update()
    {
        if (hovering)
        {
            hovering = false;
        }
        else
        {
            hover = 0;
            hoverTriggered = false;
        }
    }

    public virtual void TriggerHover()
    {
        Hover();
    }

    // Handle hover trigger
    public abstract void OnHover();

    // Executed externally
    public void Hover()
    {
        hovering = true;

        if (!hoverTriggered)
        {
            hover++;

            // With the default timeout of 40, OnHover runs on the fortieth straight call, then
            // stays latched until a reset.
            if (hover >= hoverTimeout)
            {
                hoverTriggered = true;
                OnHover();
            }
        }
    }
}
