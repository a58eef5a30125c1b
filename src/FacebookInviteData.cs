/*
 * Stores a user id string on a component, editable in the inspector.
 */
using UnityEngine;

public class FacebookInviteData : MonoBehaviour
{
    public string UserId;
}
