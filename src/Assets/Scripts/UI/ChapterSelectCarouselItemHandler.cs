/*
 * Handles a chapter being chosen: plays a sound, pauses the game, fades out music and ambience
 * while running the configured out transition, then loads the chapter's sub-scenes once the
 * transition completes. The chosen item is kept in a field because the completion callback reads
 * its data later. If a view context is assigned, it is exited before the scenes load.
 */
using UnityEngine;
using Norvonor.LPEngine.MVC;
using Norvonor.LPEngine.Transitions;
using Norvonor.LPEngine.Sounds;

namespace Norvonor.LPEngine.UI
{
    public class ChapterSelectCarouselItemHandler : CarouselItemSelectionHandler
    {
        [SerializeField] private BaseTransitionArgs _transitionOutArgs;
        [SerializeField] private AudioClip _onSelectClip;
        [SerializeField] private BaseViewContext _context;

        private ChapterSelectCarouselItem _item;

        public override void HandleSelection(CarouselItem selectedItem)
        {
            // Items that are not chapter items leave _item null and only log a warning.
            _item = selectedItem as ChapterSelectCarouselItem;
            if (_item != null)
            {
                HandleSelection(_item);
                return;
            }
            Debug.LogWarningFormat("Selected Carousel Item: {0} Not of type ChapterSelectCarouselItem", selectedItem);
        }

        private void HandleSelection(ChapterSelectCarouselItem item)
        {
            if (_onSelectClip != null)
            {
                BaseSoundManager.Instance.PlayOneShot(_onSelectClip, 1, BaseSoundManager.OneShotAudioType.UI);
            }

            // Pause and jump into next scene
            GameManager.GAME.SetPause(true, gameObject, BaseViewContext.PAUSE_LOCK);

            // Now run the "clear" transition
            float modTime = _transitionOutArgs.Duration * 0.9f;
            GameManager.MUSIC.ClearAllMusic(modTime);
            MusicManager.Instance.SetOverrideMusicMod(0, modTime);

            AmbientAudioManager.Instance.ClearAllAmbientAudio(modTime);

            GameManager.TransitionManager.RunTransition(_transitionOutArgs, true, null, null, OnTransitionComplete);
        }

        private void OnTransitionComplete()
        {
            ChapterSelectData data = _item.GetData();
            if (data != null)
            {
                void run()
                {
                    // Releases the same lock key that the pause in HandleSelection used.
                    GameManager.GAME.SetPause(false, gameObject, BaseViewContext.PAUSE_LOCK);
                    GameManager.SetComingFromChapterSelect();
                    GameManager.SCENE.LoadSubScenes(data.ScenesToLoad, null, true);
                }
                // With a context assigned, loading waits until the context has exited and calls
                // run.
                if (_context != null)
                {
                    _context.ExitContext(run);
                }
                else
                {
                    run();
                }
            }
        }
    }
}
