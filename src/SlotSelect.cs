using UnityEngine;

/// <summary>
/// Only gathers hover time; reaching the threshold does nothing.
/// </summary>
public class SlotSelect : HoverTrigger {

    // Handle hover trigger
    public override void OnHover()
    {
    }

}
