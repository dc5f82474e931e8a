/*
 * A BoxView with bindable border thickness and colour, which default to 0 and white. The class
 * itself only stores these values and raises change notifications.
 */
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class RoundedBoxView : BoxView
    {
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(RoundedBoxView), default(int));

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(RoundedBoxView), Color.White);

        public int BorderThickness
        {
            get => (int) GetValue(BorderThicknessProperty);
            set
            {
                // Assigning the current value returns early, so a no-op set raises no
                // notification.
                if (BorderThickness == value)
                {
                    return;
                }

                SetValue(BorderThicknessProperty, value);
                OnPropertyChanged();
            }
        }

        public Color BorderColor
        {
            get => (Color) GetValue(BorderColorProperty);
            set
            {
                if (BorderColor == value)
                {
                    return;
                }

                SetValue(BorderColorProperty, value);
                OnPropertyChanged();
            }
        }
    }
}
