// The game's UI element that carries a data object for its handlers.
using UnityEngine;

public class UIDataCart : MonoBehaviour
{
    public object data;
}
