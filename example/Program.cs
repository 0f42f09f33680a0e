using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Norvonor.LPEngine.Example
{
    /// <summary>
    /// The start: does the host's part that Unity would do. It loads the boot scene and runs the player loop until
    /// Application.Quit or for the seconds given on the command line.
    /// </summary>
    public static class Program
    {
        private const float DEFAULT_SECONDS = 5f;

        public static int Main(string[] args)
        {
            var seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : DEFAULT_SECONDS;

            BootScene.Register();
            SceneManager.LoadScene(BootScene.SCENE_NAME);
            UnityHost.Step();
            GameManager.OnGameManagerInitialized += () => Debug.Log("GameManager initialized");
            UnityHost.Run(seconds);
            return UnityHost.LoggedExceptions.Count == 0 ? 0 : 1;
        }
    }
}
