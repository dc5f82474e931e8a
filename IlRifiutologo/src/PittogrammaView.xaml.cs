/*
 * Code-behind for a view that shows one pictogram. Setting Pittogramma loads its image file and
 * paints the image background and the frame border with its hex colour. CornerRadius and
 * accessibility values set on the view are copied to the inner frame and image as they change.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public partial class PittogrammaView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(
            nameof(CornerRadius),
            typeof(double),
            typeof(PittogrammaView),
            0.0);

        public static readonly BindableProperty PittogrammaProperty = BindableProperty.Create(
            nameof(Pittogramma),
            typeof(Pittogramma),
            typeof(PittogrammaView),
            null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                // This callback runs for any change of the value, whether it comes through the CLR
                // setter or a binding.
                Setup((PittogrammaView)bindable, (Pittogramma)newValue);
            });

        public double CornerRadius
        {
            set
            {
                if (CornerRadius == value)
                {
                    return;
                }

                SetValue(CornerRadiusProperty, value);
                // The extra call passes the caller name CornerRadius, which is the name the
                // override below matches, so the frame radius is refreshed here as well.
                OnPropertyChanged();
            }
            get { return (double)GetValue(CornerRadiusProperty); }
        }

        public Pittogramma Pittogramma
        {
            set
            {
                if (Equals(Pittogramma, value))
                {
                    return;
                }

                SetValue(PittogrammaProperty, value);
                OnPropertyChanged();
            }
            get { return (Pittogramma)GetValue(PittogrammaProperty); }
        }

        public PittogrammaView()
        {
            InitializeComponent();
        }

        static void Setup(PittogrammaView control, Pittogramma pittogramma)
        {
            // A null pictogram leaves the current image and colours in place rather than clearing
            // them.
            if (pittogramma == null)
            {
                return;
            }

            // Colore holds hex digits without the leading '#', so "00A0E0" becomes "#00A0E0".
            var color = Color.FromHex("#" + pittogramma.Colore);
            control.MainImage.Source = ImageSource.FromFile(pittogramma.NomeFile);
            control.MainImage.BackgroundColor = color;
            control.MainFrame.BorderColor = color;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == CornerRadiusProperty.PropertyName)
            {
                // Frame takes a float radius, so the double is narrowed.
                MainFrame.CornerRadius = (float)CornerRadius;
            }

            // Accessibility settings applied to this view are mirrored onto MainImage whenever
            // they change.
            if (propertyName == AutomationProperties.IsInAccessibleTreeProperty.PropertyName)
            {
                MainImage.SetValue(AutomationProperties.IsInAccessibleTreeProperty, GetValue(AutomationProperties.IsInAccessibleTreeProperty));
            }

            if (propertyName == AutomationProperties.NameProperty.PropertyName)
            {
                MainImage.SetValue(AutomationProperties.NameProperty, GetValue(AutomationProperties.NameProperty));
            }
        }
    }
}
