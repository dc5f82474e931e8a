/*
 * Holds the title, text and image source for one tutorial entry.
 */
namespace IlRifiutologo
{
    public class TutorialItem
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string ImageSource { get; set; }
    }
}
