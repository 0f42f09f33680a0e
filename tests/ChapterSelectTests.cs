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
        private static ChapterSelectCarouselItem Card(Transform parent, ChapterSelectCarouselItemHandler handler = null)
        {
            var card = Ui("Card", parent);
            card.sizeDelta = new Vector2(200, 100);
            var root = Ui("Root", card);
            var item = Add<ChapterSelectCarouselItem>(card.gameObject, ("_data", Get(Get(GameManager.GAME, "_continueGameHelper"), "_chapterSelectData")), ("_root", root.gameObject),
                ("_containerRect", card), ("_chapterImage", Ui<Image>("Image", root)), ("_chapterTitle", Ui<TextMeshProUGUI>("Title", root)), ("_scaleRoot", root), ("_fadeObj", Ui<CanvasGroup>("Fade", root)));
            Ui<ChapterSelectButton>("Button", root, ("_item", item), ("_handler", handler), ("_button", Ui<Button>("Button", root)));
            return item;
        }

        private static ChapterSelectCarouselItemHandler Handler(BaseViewContext context = null)
            => Action<ChapterSelectCarouselItemHandler>(null, ("_transitionOutArgs", Action<FadeTransitionArgs>(null, ("_duration", 0.3f))), ("_context", context));

        private static string Title(CarouselUI carousel) => ((ChapterSelectCarouselItem)carousel.GetCurrentSelection()).GetData().ChapterTitle;

        [Fact]
        public void TheCarouselMovesWithMenuNavAndLoadsTheChosenChapter()
        {
            Boot();
            CarouselUI carousel = null;
            CarouselSelectable selectable = null;
            var context = Context(root => new BaseView[]
            {
                View("chapters", root, items =>
                {
                    var bounds = Ui("Bounds", items);
                    bounds.sizeDelta = new Vector2(300, 100);
                    carousel = Ui<CarouselUI>("Carousel", items, ("_itemTemplate", Card(items)), ("_containerBounds", bounds), ("_itemParent", Ui("Items", items)), ("_animationDuration", 0.5f));
                    return new BaseViewSelectable[] { selectable = Item<CarouselSelectable>("Select", items, ("_carousel", carousel)) };
                })
            });
            UnityHost.SetField(selectable, "_selectionHandler", Handler(context));
            UnityHost.SetField(context, "_contextSoundPlayer", Add<ContextSoundPlayer>(context.gameObject, ("_carouelClick", Sound("click", 0.05f)), ("_carouselSlide", Sound("slide", 1f))));
            context.EnterContext();
            Frames(3);

            Assert.Equal("Highway", Title(carousel));
            Nav(3);
            Assert.Equal("Highway", Title(carousel));
            Assert.False(UiSource.isPlaying);
            UnityHost.SetAxis("Horizontal_Keyboard", 1);
            UnityHost.Step();
            Assert.True(UiSource.isPlaying);
            Run(0.3f);
            Assert.False(UiSource.isPlaying);
            Run(0.3f);
            Assert.True(UiSource.isPlaying);
            UnityHost.SetAxis("Horizontal_Keyboard", 0);
            Run(1f);
            Assert.Equal("Check-in", Title(carousel));
            Nav(1);
            Assert.Equal("Check-in", Title(carousel));

            Tap(INTERACT);
            Assert.True(GameManager.PAUSE.IsPaused(BaseViewContext.PAUSE_LOCK));
            Run(1f);
            Assert.True(SceneManager.GetSceneByName("Entrance_CheckIn").isLoaded);
            Assert.False(context.transform.Find("ContextRoot").gameObject.activeSelf || GameManager.PAUSE.IsPaused());
            Assert.True(GameManager.IsComingFromChapterSelect());
        }

        [Fact]
        public void ASwipeSnapsTheTouchCarouselToACardWhoseButtonLoadsItsChapter()
        {
            Boot();
            TouchCarouselUI carousel = null;
            UnityHost.Build(() =>
            {
                var view = Ui("Viewport");
                view.sizeDelta = new Vector2(300, 100);
                var content = Ui("Content", view);
                carousel = Ui<TouchCarouselUI>("Touch", view, ("_itemTemplate", Card(view, Handler())), ("_carouselItemParent", content), ("_minimumSnapVelocity", 1e9f), ("_anchorSnapSpeed", 10f),
                    ("_scroll", Add<ScrollRect>(view.gameObject, ("m_Content", content), ("m_Vertical", false), ("m_Inertia", false))));
                Ui<RandomStringText>("Tip", view, ("_text", Ui<TextMeshProUGUI>("Text", view)), ("_strings", new[] { "Rest", "Look up" }));
            });
            var scroll = carousel.GetComponentInParent<ScrollRect>();
            Assert.Contains(scroll.transform.Find("Text").GetComponent<TextMeshProUGUI>().text, new[] { "Rest", "Look up" });
            Frames(2);
            Assert.Equal(0f, scroll.horizontalNormalizedPosition, 2);

            UnityHost.SetTouch(0, new Vector2(200, 50));
            UnityHost.Drag(scroll.gameObject, new Vector2(200, 50), new Vector2(50, 50));
            UnityHost.ReleaseTouch(0);
            Run(1f);
            Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 2);
            UnityHost.Click(scroll.transform.Find("Content").GetChild(1).Find("Root/Button").gameObject);
            Run(1f);
            Assert.True(SceneManager.GetSceneByName("Entrance_BASE_LEVEL").isLoaded);
        }

        [Fact]
        public void TutorialPromptsFadeAndSlideInAndOut()
        {
            Boot();
            var views = (BaseTutorialView[])Get(GameManager.TUTORIAL, "_tutorialViews");
            var prompt = Ui("Prompt", views[0].transform);
            var fade = Ui<FadeOnRect>("Fade", prompt, ("_elementRoot", prompt.gameObject), ("_canvasGroup", Ui<CanvasGroup>("Group", prompt)), ("_showDuration", 0.5f), ("_hideDuration", 0.5f));
            UnityHost.SetField(views[0], "_keyboardTutorialRoot", fade);
            var slide = views[1].transform.Find("Keyboard").GetComponent<RectTransform>();
            slide.sizeDelta = new Vector2(100, 50);
            GameManager.TUTORIAL.ClearActiveTutorial();
            Assert.Equal(new Vector2(0, 50), slide.anchoredPosition);

            Action<ShowTutorialAction>(null, ("_tutorialKey", "movement")).DoAction();
            Action<ShowTutorialAction>(null, ("_tutorialKey", "turning_camera")).DoAction();
            Run(0.6f);
            Assert.Equal(1f, prompt.GetComponentInChildren<CanvasGroup>().alpha);
            UnityHost.SetAxis("Horizontal_Keyboard", 1);
            Run(1.1f);
            UnityHost.SetAxis("Horizontal_Keyboard", 0);
            Run(0.6f);
            Assert.False(prompt.gameObject.activeSelf);
            Assert.Equal(0f, prompt.GetComponentInChildren<CanvasGroup>(true).alpha);
            Run(1f);
            Assert.Equal(Vector2.zero, slide.anchoredPosition);
            Assert.True(slide.gameObject.activeSelf);
        }
    }
}
