/*
 * Candy element that explodes, shakes while selected and, for tool types, flies off the board when
 * it reaches the bottom. Selected starts endless shakes that UnSelected must stop.
 */
using DG.Tweening;
using UnityEngine;

public class AiurelCrushElement : CrushCandyElement {
    public GameObject explosionObject;
    public SpriteRenderer bgSpriteRenderer;

    Tweener shakePosition;
    Tweener shakeRotation;

    public static int bottomedOutTools = 0;

    public override void Explode()
    {
        // Once exploded it can no longer match and blocks its cell, while the background hides and
        // the explosion object shows.
        matchable = false;
        isBlocking = true;
        bgSpriteRenderer.enabled = false;
        explosionObject.SetActive(true);
    }

    public override void Selected()
    {

        // Loops of -1 repeat forever, so these keep running until UnSelected kills them.
        shakePosition = transform.DOShakePosition( 0.5f, new Vector3( 0, 0.08f, 0), 1, 200).SetEase( Ease.Linear).SetLoops(-1);
        shakeRotation = transform.DOShakeRotation( 0.2f, new Vector3( 0, 0, 10), 1, 200).SetEase( Ease.Linear).SetLoops(-1);
    }

    public override void UnSelected()
    {

        if( shakePosition != null )
        {

            // Jumping to time 0 before Kill puts the transform back at its resting place rather
            // than wherever the shake left it.
            shakePosition.Goto( 0, false);
            shakePosition.Kill( true);

        }

        if( shakeRotation != null )
        {

            shakeRotation.Goto( 0, false);
            shakeRotation.Kill( true);

        }

        // Cleared so a later UnSelected without a new Selected does nothing.
        shakePosition = null;
        shakeRotation = null;

    }

    public override bool BottomedOut ()
    {

        // Types 4 to 7 pick paths[0] to paths[3]; lower types return false and stay put.
        if (type > 3)
        {

            Vector3[] targetLocation00 = {new Vector3(-0.7458082f,-4.819166f,0), new Vector3(-4.991108f,-5.028747f,0), new Vector3(-6.356556f,-3.693386f,0),  new Vector3(-6.675596f,-2.067705f,0),   new Vector3(-6.643221f,-1.253918f,0),  new Vector3(-6.517903f,0.03483992f,0)};
            Vector3[] targetLocation01 = {new Vector3(0.9070262f,-4.897545f,0), new Vector3(6.662451f,-4.962032f,0), new Vector3(6.597965f,-3.543328f,0),    new Vector3(6.340019f,-2.463178f,0),     new Vector3(6.64633f,-1.270176f,0),    new Vector3(6.694695f,0.08404172f,0)};
            Vector3[] targetLocation02 = {new Vector3(-0.8763762f,- 4.881782f, 0), new Vector3( -7.870615f, -5.005696f, 0),  new Vector3( -8.393806f, -2.981772f, 0),     new Vector3( -8.14598f, -1.839013f, 0), new Vector3( -8.614098f, 0.1023017f, 0), new Vector3( -8.201053f, 1.561729f, 0),  new Vector3( -7.650325f, 3.172608f, 0), new Vector3( -7.567716f, 3.957395f, 0)};
            Vector3[] targetLocation03 = {new Vector3( 1.533704f, -5.021936f, 0),  new Vector3( 7.470529f, -4.893495f, 0),   new Vector3( 8.344519f, -4.146955f, 0), new Vector3( 8.3396f, -2.756252f, 0),  new Vector3( 8.844994f, -0.6081978f, 0), new Vector3( 8.723935f, 0.6663718f, 0), new Vector3( 6.81996f, 1.996551f, 0),   new Vector3( 6.267811f, 2.971911f, 0),  new Vector3( 7.185105f, 4.026014f, 0), new Vector3( 8.597956f, 4.068828f, 0)};
            
            Vector3[][] paths = {targetLocation00, targetLocation01, targetLocation02, targetLocation03};

            // Detached so later moves or removal of the parent do not carry it along; DOMove and
            // DOPath then start together on the same transform.
            transform.parent = null;
            transform.DOMove(new Vector3(0, -3.65f, 0f), 0.7f);
            transform.DOPath(paths[type-4], 2f, PathType.CatmullRom, PathMode.TopDown2D, 10, null);
            return true;

        }
        return false;
    }

}
