/*
 * On click, opens ResourceToLoad either as a Unity scene by name or as a web address in the
 * browser, chosen by ResourceTypeToLoad.
 */
using UnityEngine;

public class OnClickLoadSomething : MonoBehaviour
{
    public enum ResourceTypeOption : byte
    {
        Scene,
        Web
    }

    public ResourceTypeOption ResourceTypeToLoad;
    public string ResourceToLoad;


    public void OnClick()
    {
        switch (this.ResourceTypeToLoad)
        {
            case ResourceTypeOption.Scene:
                Application.LoadLevel(this.ResourceToLoad);
                break;
            case ResourceTypeOption.Web:
                Application.OpenURL(this.ResourceToLoad);
                break;
        }
    }
}
