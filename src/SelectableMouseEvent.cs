/*
 * Mouse event component whose handlers receive the SelectableGameObject target.
 */
using EduUtils.Events;
using UnityEngine;

public class SelectableMouseEvent : GenericMouseEvent<SelectableGameObject>
{
    
}
