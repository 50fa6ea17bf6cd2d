/*
 * Mouse-event components typed for ButterflyLeftPart and SpriteRenderer targets.
 */
using EduUtils.Events;

public class LeftPartMouseEvent:GenericMouseEvent<ButterflyLeftPart> {
    
}

public class SpriteRendMouseEvent: GenericMouseEvent<UnityEngine.SpriteRenderer> {
    
}
