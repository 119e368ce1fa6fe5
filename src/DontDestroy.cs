/*
 * Keeps the first instance alive across scene loads and destroys the whole GameObject of any later
 * instance.
 */
using UnityEngine;
using static UnityEngine.Mathf;

public class DontDestroy : MonoBehaviour
{
    static DontDestroy self;

    void Awake()
    {
        if (self == null)
        {
            self = this;
            DontDestroyOnLoad(this);
        }
        else if (self != this)
        {
            Destroy(this.gameObject);
        }
    }
}
