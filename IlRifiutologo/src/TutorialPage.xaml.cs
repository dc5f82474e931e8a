/*
 * Presents a paged tutorial in a carousel, using a start or barcode view model depending on the
 * tutorial type, and keeps a row of indicator dots and the navigation buttons in step with the
 * current page. The constructor binds the view model, builds one tappable dot per item, then wires
 * the arrow buttons. Each position change recolours the dots and toggles the Skip, arrow and Go
 * buttons. Closing is handed to the OnClose delegate, which the skip command invokes.
 */
using System;
using IlRifiutologo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialPage : ContentPage, IClosingPage
    {
        private readonly TutorialViewModel _viewModel;
        private Action onClose;
        public Action OnClose
        {
            get => onClose;
            set
            {
                // Setting the same delegate again returns early, so no property change is raised.
                if (Equals(onClose, value))
                    return;
                onClose = value;
                OnPropertyChanged();
            }
        }

        public TutorialPage(TutorialType tutorialType)
        {
            InitializeComponent();
            if (tutorialType == TutorialType.Start)
            {
                _viewModel = new StartTutorialViewModel(Navigation);
            }
            else
            {
                _viewModel = new BarcodeTutorialViewModel(Navigation);
            }
            // The skip command only invokes OnClose when one is set; the page itself does not
            // navigate away.
            _viewModel.SkipCommand = new Command(() =>
            {
                OnClose?.Invoke();
            });
            _viewModel.Bind(this);
            BuildDots();
            BuildEvents();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Hides the navigation bar every time the page appears, not just the first time.
            NavigationPage.SetHasNavigationBar(this, false);
            App.PrivacyAction?.Invoke();
        }

        void Handle_PositionSelected(object sender, PositionChangedEventArgs e)
        {
            for (int i = 0; i < DotContainer.Children.Count; i++)
            {
                View dot = DotContainer.Children[i];
                // The cast must match the same platform check used in BuildDots, which adds
                // RoundedBoxView dots on iOS and BoxView dots elsewhere; child index i corresponds
                // to carousel position i.
                if (Device.RuntimePlatform == "iOS")
                {
                    (dot as RoundedBoxView).Color = e.CurrentPosition == i ? Color.FromHex("#67a720") : Color.FromHex("#e0e0e0");
                }
                else
                {
                    (dot as BoxView).Color = e.CurrentPosition == i ? Color.FromHex("#67a720") : Color.FromHex("#e0e0e0");
                }
            }
            // With 4 items, position 0 shows Skip and the right arrow, position 3 shows the left
            // arrow and Go, and positions 1 and 2 show both arrows. When there is only one item,
            // position 0 matches this first branch.
            if (e.CurrentPosition == 0)
            {
                SkipButton.IsVisible = true;
                ArrowLeftButton.IsVisible = false;
                ArrowRightButton.IsVisible = true;
                GoButton.IsVisible = false;
            }
            else if (e.CurrentPosition == (_viewModel.Items.Count - 1))
            {
                SkipButton.IsVisible = false;
                ArrowLeftButton.IsVisible = true;
                ArrowRightButton.IsVisible = false;
                GoButton.IsVisible = true;
            }
            else
            {
                SkipButton.IsVisible = false;
                ArrowLeftButton.IsVisible = true;
                ArrowRightButton.IsVisible = true;
                GoButton.IsVisible = false;
            }
        }

        void BuildDots()
        {
            for (int i = 0; i < _viewModel.Items.Count; i++)
            {
                // The index travels as CommandParameter rather than through the lambda capturing
                // the loop variable, so each dot moves the carousel to its own position.
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer()
                {
                    Command = new Command((index) =>
                    {
                        MainCarouselView.Position = (int)index;
                    }),
                    CommandParameter = i
                };

                // The first dot starts highlighted to match the carousel's initial position 0;
                // later dots use the inactive colour until Handle_PositionSelected recolours them.
                if (Device.RuntimePlatform == "iOS")
                {
                    RoundedBoxView dot = new RoundedBoxView()
                    {
                        HeightRequest = 10,
                        WidthRequest = 10,
                        CornerRadius = 5,
                        Color = i == 0 ? Color.FromHex("#67a720") : Color.FromHex("#e0e0e0")
                    };
                    dot.GestureRecognizers.Add(tapGestureRecognizer);
                    DotContainer.Children.Add(dot);
                }
                else
                {
                    BoxView dot = new BoxView()
                    {
                        WidthRequest = 10,
                        HeightRequest = 10,
                        Margin = new Thickness(0),
                        Color = i == 0 ? Color.FromHex("#67a720") : Color.FromHex("#e0e0e0"),
                    };
                    dot.GestureRecognizers.Add(tapGestureRecognizer);
                    DotContainer.Children.Add(dot);
                }
            }
        }

        void BuildEvents()
        {
            ArrowLeftButton.Clicked += Handle_BackTapped;
            ArrowRightButton.Clicked += Handle_ForwardTapped;
        }

        void Handle_BackTapped(System.Object sender, System.EventArgs e)
        {
            // This bound and the one in Handle_ForwardTapped keep Position within 0 to Items.Count
            // - 1, so the arrows do nothing at either end.
            if (MainCarouselView.Position > 0)
            {
                MainCarouselView.Position -= 1;
            }
        }

        void Handle_ForwardTapped(System.Object sender, System.EventArgs e)
        {
            if (MainCarouselView.Position < _viewModel.Items.Count - 1)
            {
                MainCarouselView.Position += 1;
            }
        }

        void Handle_DotTapped(object index)
        {
            MainCarouselView.Position = (int)index;
        }
    }
}
