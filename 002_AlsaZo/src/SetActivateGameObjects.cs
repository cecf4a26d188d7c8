/*
 * Sets every listed GameObject active or inactive, following the Activate flag, at one chosen
 * lifecycle point. Each Unity callback checks the mode, and only the matching one calls the shared
 * loop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlsaZo
{
    public class SetActivateGameObjects : MonoBehaviour
    {


        /// <summary>
        /// Picks which Unity callback applies the flag; OnEnable and OnDisable can fire repeatedly,
        /// while Awake and Start fire once.
        /// </summary>
        public enum Mode
        {
            AtAwake,
            OnEnable,
            OnStart,
            OnDisable
        }

        public Mode mode = Mode.AtAwake;

        public bool Activate = true;
        public List<GameObject> gameObjects = new List<GameObject>();

        void Awake()
        {
            if (mode == Mode.AtAwake)
            {
                ActivateGameObjects(Activate);
            }
        }

        void Start()
        {
            if (mode == Mode.OnStart)
            {
                ActivateGameObjects(Activate);
            }
        }

        void OnEnable()
        {
            if (mode == Mode.OnEnable)
            {
                ActivateGameObjects(Activate);
            }
        }

        void OnDisable()
        {
            if (mode == Mode.OnDisable)
            {
                ActivateGameObjects(Activate);
            }
        }

        void ActivateGameObjects(bool Activated)
        {
            for (int i = 0; i < gameObjects.Count; i++)
            {
                var g = gameObjects[i];
                // Destroyed or empty list entries are skipped rather than throwing.
                if (g != null)
                {
                    g.SetActive(Activated);
                }
            }
        }
    }
}
