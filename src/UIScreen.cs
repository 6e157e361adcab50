/*
 * Base class for screens: enabling the object calls ShowScreen and disabling it calls HideScreen,
 * and subclasses override these empty hooks.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour
{
    protected virtual void OnEnable()
    {
        ShowScreen();
    }

    protected virtual void OnDisable()
    {
        HideScreen();
    }

    protected virtual void ShowScreen()
    {

    }

    protected virtual void HideScreen()
    {

    }
}
