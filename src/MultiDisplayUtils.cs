/*
 * Reports whether any display besides the primary one at index 0 is active; a single display
 * always gives false.
 */
using UnityEngine;

public class MultiDisplayUtils : MonoBehaviour {

    public static bool IsMultiDisplay()
    {
        if(Display.displays.Length == 1)
        {
            return false;
        }
        for(int i = 1; i < Display.displays.Length; i ++)
        {
            if(Display.displays[i].active)
            {
                return true;
            }
        }
        return false;
    }
}
