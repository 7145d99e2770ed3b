/*
 * Keeps this whole game object alive across scene loads.
 */
using UnityEngine;

public class TestDontDestroyOnLoad : MonoBehaviour
    {
        public TestDontDestroyOnLoad()
        {
        }

        void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }
