/*
 * Flashes this object's Light at an impact: setMe kills any running fade, moves the light 2 units
 * above the point, sets its range and intensity, then tweens intensity linearly to 0 over 0.5
 * seconds.
 */
using UnityEngine;
using Holoville.HOTween;


public class ImpactLight : MonoBehaviour
{
    public Light MainLight;
    Tweener mytween;
    // Use this for initialization
    void Start()
    {
        MainLight = this.gameObject.GetComponent<Light>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setMe(Vector3 globalPosition, float myRange)
    {
        if (mytween != null)
        {
            mytween.Kill();
        }
        globalPosition.y += 2.0f;
        this.gameObject.transform.position = globalPosition;
        // E.g. myRange 0.5 gives a range of 50.
        MainLight.range = myRange * 100.0f;
        MainLight.intensity = 10.0f;
        TweenParms tparms = new TweenParms();
        tparms.Prop("intensity", 0f);
        tparms.Ease(EaseType.Linear);
        mytween = HOTween.To(MainLight, 0.5f, tparms);
    }
}
