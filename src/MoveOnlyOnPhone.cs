/*
 * Moves the object once in Awake by the serialized X and Y offsets, but only when the shared phone
 * flag is set; Z is left unchanged.
 */
using UnityEngine;

public class MoveOnlyOnPhone : MonoBehaviour
{
    [SerializeField] private float moveAmountX;
    [SerializeField] private float moveAmountY;
    void Awake()
    {
        if (SettingsScript.playingOnPhone)
        {
            transform.position += new Vector3(moveAmountX, moveAmountY, 0);
        }
    }
}
