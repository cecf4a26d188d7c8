/*
 * Quits the player with QuitCode, either during Awake when quitOnAwake is set or whenever QuitApp
 * is called.
 */
using UnityEngine;

namespace AlsaZo
{
    public class ApplicationQuit : MonoBehaviour
    {
        public bool quitOnAwake = false;

        /// <summary>
        /// Passed to Application.Quit as the process exit code.
        /// </summary>
        public int QuitCode = 0;


        void Awake()
        {
            if (quitOnAwake) Application.Quit(QuitCode);
        }

        public void QuitApp()
        {
            Application.Quit(QuitCode);
        }
    }
}
