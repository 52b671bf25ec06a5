/*
 * Exposes a read-only title and a settable flag for its visibility.
 */
namespace DynamicData.Layout.Elements
{
    public interface ITitleLayoutElement
    {
        string Title { get; }
        bool IsTitleVisible { get; set; }
    }
}
