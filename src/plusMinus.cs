using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A press-and-hold button that keeps changing the asset count while it is held.
/// </summary>
public class plusminus : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public assetManager assetMgr;
    public bool plus;
    private bool isPressed = false;
    private float cool;
    private float cooldown = 0.25f;
    private bool cooled = true;

    /// <summary>
    /// Fires once on press, then about every quarter second, because cool restarts at the cooldown
    /// each time it runs down to zero.
    /// </summary>
    private void Update()
    {
        if (isPressed)
        {
            if(cool <= 0.0f){
                cool = cooldown;
                cooled = true;
            } else {
                cool -= Time.deltaTime;
                cooled = false;
            }

            if(cooled && plus){
                assetMgr.countIncrease(true);
            } else if(cooled && !plus){
                assetMgr.countDecrease(true);
            }
        }
        
    }

    /// <summary>
    /// Setting cool to zero lets the next Update count this press right away.
    /// </summary>
    public void OnPointerDown(PointerEventData data)
    {
        cooled = true;
        cool = 0.0f;
        isPressed = true;
    }

    public void OnPointerUp(PointerEventData data)
    {
        cooled = true;
        cool = 0.0f;
        isPressed = false;
    }
}
