using UnityEngine;

/// <summary>
/// Component with no fields or methods; attaching it adds no behaviour.
/// </summary>
public class SetToFBEmail : MonoBehaviour 
{
}
