using UnityEngine;


public class OnClickLoadSomething : MonoBehaviour
{
    /// <summary>
    /// Any value other than Scene or Web makes OnClick do nothing.
    /// </summary>
    public enum ResourceTypeOption : byte { Scene, Web }

    /// <summary>
    /// Type of the resource to load.
    /// </summary>
    public ResourceTypeOption ResourceTypeToLoad;


    /// <summary>
    /// Name of the resource to load.
    /// </summary>
    public string ResourceToLoad;


    public OnClickLoadSomething()
    {
    }

    public void OnClick()
    {
        switch (ResourceTypeToLoad)
        {
            case ResourceTypeOption.Scene:
                Application.LoadLevel(ResourceToLoad);
                break;
            case ResourceTypeOption.Web:
                // Web treats ResourceToLoad as a URL opened outside the application. Scene treats
                // it as a level name.
                Application.OpenURL(ResourceToLoad);
                break;
        }
    }
}
