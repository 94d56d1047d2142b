/*
 * An EventTrigger subclass that adds nothing to what it inherits.
 */
using UnityEngine.EventSystems;

public class TestEvent : EventTrigger
{
    
}
