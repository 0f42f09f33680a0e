/*
 * Exercises chapter selection and tutorial prompts in a booted menu world. The first test drives a
 * view-based carousel with axis and navigation input and loads the chosen chapter. The second test
 * swipes a touch carousel until it snaps to a card, then clicks that card's button to load its
 * chapter. The third test checks that one tutorial prompt fades in and out and another slides into
 * place. Card, Handler and Title are shared builders. Each test calls Boot, then builds its
 * objects inside Scene before driving input and time.
 */
using Norvonor.LPEngine.MVC;
using Norvonor.LPEngine.Transitions;
using Norvonor.LPEngine.Tutorials;
using Norvonor.LPEngine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class ChapterSelectTests : MenuWorld
    {
        /// <summary>A carousel card of the boot scene's chapter list, with a button that hands the card to the handler.</summary>
        private static ChapterSelectCarouselItem Card(ChapterSelectCarouselItemHandler handler = null)
        {
            var card = Ui("Card");
            card.sizeDelta = new Vector2(200, 100);
            var root = Ui("Root", card);
            // The card's data is the chapter select data held by the game manager's continue-game
            // helper, so the chapter titles asserted below come from the booted game.
            var item = Add<ChapterSelectCarouselItem>(card.gameObject, ("_data", Get(Get(GameManager.GAME, "_continueGameHelper"), "_chapterSelectData")), ("_root", root.gameObject),
                ("_containerRect", card), ("_chapterImage", Ui<Image>("Image", root)), ("_chapterTitle", Ui<TextMeshProUGUI>("Title", root)), ("_scaleRoot", root), ("_fadeObj", Ui<CanvasGroup>("Fade", root)));
            var button = Ui<Button>("Button", root);
            // The button holds both the card and the handler. Card() with no argument leaves the
            // handler null, so in the keyboard test the chapter is loaded by the
            // CarouselSelectable's own selection handler instead.
            Add<ChapterSelectButton>(button.gameObject, ("_item", item), ("_handler", handler), ("_button", button));
            return item;
        }

        /// <summary>
        /// The 0.3 s fade-out fixes the timing that the later Run(1f) waits must cover before the
        /// loaded scene is checked.
        /// </summary>
        private static ChapterSelectCarouselItemHandler Handler(BaseViewContext context = null)
            => Action<ChapterSelectCarouselItemHandler>(null, ("_transitionOutArgs", Action<FadeTransitionArgs>(null, ("_duration", 0.3f))), ("_context", context));

        private static string Title(CarouselUI carousel) => ((ChapterSelectCarouselItem)carousel.GetCurrentSelection()).GetData().ChapterTitle;

        [Fact]
        public void TheCarouselMovesWithMenuNavAndLoadsTheChosenChapter()
        {
            Boot();
            CarouselUI carousel = null;
            BaseViewContext context = null;
            Scene(() =>
            {
                var bounds = Ui("Bounds");
                bounds.sizeDelta = new Vector2(300, 100);
                carousel = Ui<CarouselUI>("Carousel", null, ("_itemTemplate", Card()), ("_containerBounds", bounds), ("_itemParent", Ui("Items")), ("_animationDuration", 0.5f));
                var select = Item<CarouselSelectable>("Select", ("_carousel", carousel));
                // The carousel is parented under the selectable so it sits inside the "chapters"
                // view. The handler is attached only after the context exists because it is built
                // with that context.
                carousel.transform.SetParent(select.transform);
                context = Context(View("chapters", select));
                select.With("_selectionHandler", Handler(context));
            });
            context.EnterContext();
            Frames(2);

            Assert.Equal("Highway", Title(carousel));
            Assert.False(Nav(3));
            // While the axis is held, the carousel moves and plays a UI sound. The sound has
            // stopped 0.3 s later and is playing again after another 0.3 s, which shows that a
            // held axis repeats the move.
            Axes(1, 0);
            UnityHost.Step();
            Assert.True(UiSource.isPlaying);
            Run(0.3f);
            Assert.False(UiSource.isPlaying);
            Run(0.3f);
            Assert.True(UiSource.isPlaying);
            Axes(0, 0);
            Run(1f);
            Assert.Equal("Check-in", Title(carousel));
            // At this point Nav(1) leaves the selection on Check-in. After the context is exited
            // and re-entered, the same Nav(1) moves it to Entrance.
            Nav(1);
            Assert.Equal("Check-in", Title(carousel));
            Nav(3);
            context.ExitContext(null);
            context.EnterContext();
            Nav(1);
            Run(1f);
            Assert.Equal("Entrance", Title(carousel));

            // Interact first pauses under the view context's pause lock. Once the fade has run,
            // the chapter's scene is loaded, the context is closed, no pause remains, and the game
            // reports that it came from chapter select.
            Tap(INTERACT);
            Assert.True(GameManager.PAUSE.IsPaused(BaseViewContext.PAUSE_LOCK));
            Run(1f);
            Assert.True(SceneManager.GetSceneByName("Entrance_CheckIn").isLoaded);
            Assert.False(Open(context) || GameManager.PAUSE.IsPaused());
            Assert.True(GameManager.IsComingFromChapterSelect());
        }

        [Fact]
        public void ASwipeSnapsTheTouchCarouselToACardWhoseButtonLoadsItsChapter()
        {
            Boot();
            ScrollRect scroll = null;
            RectTransform content = null;
            TextMeshProUGUI tip = null;
            Scene(() =>
            {
                var view = Ui("Viewport");
                view.sizeDelta = new Vector2(300, 100);
                scroll = Add<ScrollRect>(view.gameObject, ("m_Content", content = Ui("Content", view)), ("m_Vertical", false), ("m_Inertia", false));
                // Inertia is off and the minimum snap velocity is 1e9. The 150-pixel drag (x 200
                // to 50) is then expected to settle the scroll at the middle of its range,
                // normalized 0.5.
                Ui<TouchCarouselUI>("Touch", null, ("_itemTemplate", Card(Handler())), ("_scroll", scroll), ("_carouselItemParent", content), ("_minimumSnapVelocity", 1e9f), ("_anchorSnapSpeed", 10f));
                Ui<RandomStringText>("Tip", null, ("_text", tip = Ui<TextMeshProUGUI>("Text")), ("_strings", new[] { "Rest", "Look up" }));
            });
            // The tip shows one of its two strings, and the test accepts either.
            Assert.Contains(tip.text, new[] { "Rest", "Look up" });
            Assert.Equal(0f, scroll.horizontalNormalizedPosition, 2);

            UnityHost.SetTouch(0, Vector2.zero);
            UnityHost.Drag(scroll.gameObject, new Vector2(200, 50), new Vector2(50, 50));
            UnityHost.ReleaseTouch(0);
            Run(1f);
            Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 2);
            // The second card's button uses the handler passed through Card(Handler()), which
            // loads that card's chapter.
            UnityHost.Click(content.GetChild(1).Find("Root/Button").gameObject);
            Run(1f);
            Assert.True(SceneManager.GetSceneByName("Entrance_BASE_LEVEL").isLoaded);
        }

        [Fact]
        public void TutorialPromptsFadeAndSlideInAndOut()
        {
            Boot();
            var views = (BaseTutorialView[])Get(GameManager.TUTORIAL, "_tutorialViews");
            var prompt = Ui("Prompt", views[0].transform);
            var fade = Ui<CanvasGroup>("Group", prompt);
            // The first tutorial view's keyboard root is replaced with a FadeOnRect prompt that
            // shows and hides in 0.5 s each.
            UnityHost.SetField(views[0], "_keyboardTutorialRoot", Ui<FadeOnRect>("Fade", prompt, ("_elementRoot", prompt.gameObject), ("_canvasGroup", fade), ("_showDuration", 0.5f), ("_hideDuration", 0.5f)));
            var slide = views[1].transform.Find("Keyboard").GetComponent<RectTransform>();
            slide.sizeDelta = new Vector2(100, 50);
            GameManager.TUTORIAL.ClearActiveTutorial();
            // After ClearActiveTutorial, the second view's 100x50 Keyboard rect rests at y 50, one
            // full height away from its shown position.
            Assert.Equal(new Vector2(0, 50), slide.anchoredPosition);

            // Both prompts are requested back to back. The first fades fully in within 0.6 s.
            // Moving for 1.1 s and then stopping fades it out and deactivates it. After that, the
            // second prompt slides to zero.
            Action<ShowTutorialAction>(null, ("_tutorialKey", "movement")).DoAction();
            Action<ShowTutorialAction>(null, ("_tutorialKey", "turning_camera")).DoAction();
            Run(0.6f);
            Assert.Equal(1f, fade.alpha);
            Axes(1, 0);
            Run(1.1f);
            Axes(0, 0);
            Run(0.6f);
            Assert.False(prompt.gameObject.activeSelf);
            Assert.Equal(0f, fade.alpha);
            Run(1f);
            Assert.Equal(Vector2.zero, slide.anchoredPosition);
            Assert.True(slide.gameObject.activeSelf);
        }
    }
}
