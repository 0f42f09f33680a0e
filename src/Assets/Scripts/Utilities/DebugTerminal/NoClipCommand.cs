/*
 * Toggles a NoClipController found in the scene. When switching it on, first moves it to the
 * player's position and rotation if a player exists. A missing controller is reported through the
 * completion callback only.
 */
using System;
using Norvonor.LPEngine;
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.Utilities.DebugTerminal
{
    public class NoClipCommand : Command
    {
        public override void ExecuteCommand(string[] args, Action<string> output, Action<string> onCommandCompleted)
        {
            //find a noclip object
            NoClipController[] noClipControllers = GameObject.FindObjectsOfType<NoClipController>();
            if (noClipControllers.Length == 0)
            {
                onCommandCompleted?.Invoke("No NoClipController object in scene! Add the prefab!");
                return;
            }

            // With several controllers only the first one returned by FindObjectsOfType is
            // toggled.
            NoClipController activeNoClipController = noClipControllers[0];
            if (activeNoClipController.IsActive)
            {
                activeNoClipController.SetActiveState(false);
            }
            else
            {
                //ok it's not active, set it's pos to the player
                if (GameManager.PLAYER != null && GameManager.PLAYER.Player != null)
                {
                    // Without a player the controller turns on where it already is.
                    activeNoClipController.transform.position = GameManager.PLAYER.Player.transform.position;
                    activeNoClipController.transform.rotation = GameManager.PLAYER.Player.transform.rotation;
                }
                activeNoClipController.SetActiveState(true);
            }

            // An empty message signals success.
            onCommandCompleted?.Invoke("");
        }

        public override string HelpText()
        {
            return "Must have NoClipController object in scene!";
        }
    }
}
