/*
 * Base for paged tutorials. Subclasses fill Items and supply the two side texts, Position tracks
 * the current page, and SkipCommand holds an assignable command. Each setter raises
 * PropertyChanged only when the value actually changes.
 */
namespace IlRifiutologo
{
	using System.Windows.Input;
	using MvvmHelpers;
	using Xamarin.Forms;

	public abstract class TutorialViewModel : ViewModelBase
	{
		ObservableRangeCollection<TutorialItem> items;
		int position;

		public abstract string LeftText { get; }
		public abstract string RightText { get; }

		public ObservableRangeCollection<TutorialItem> Items
		{
			get => items;
			set
			{
				// Object.Equals treats the same instance as equal, so reassigning the current
				// collection is ignored and raises no notification.
				if (Equals(Items, value)) return;
				items = value;
				OnPropertyChanged();
			}
		}

		public int Position
		{
			get => position;
			set
			{
				if (position == value) return;

				position = value;
				OnPropertyChanged();
			}
		}

		protected ICommand _skipCommand;
		ICommand skipCommand;
		public ICommand SkipCommand
		{
			get => skipCommand;
			set
			{
				if (Equals(skipCommand, value)) return;

				skipCommand = value;
				OnPropertyChanged();
			}
		}

		protected TutorialViewModel(INavigation navigation) : base(navigation)
		{
		}
	}
}
