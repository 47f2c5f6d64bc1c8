/*
 * Returns inspector-entered DisplayText; subclasses may override GetDisplayInformation.
 */
using UnityEngine;

public class EntityDisplayInformation : MonoBehaviour
{
    [TextArea]
    public string DisplayText;

    public virtual string GetDisplayInformation()
    {
        return DisplayText;
    }
}
