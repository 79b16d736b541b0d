using System.Text.RegularExpressions;
using System.Windows.Input;

namespace Cynolin.AutoDb.App.Helper;

/// <summary>
/// Makes a label holding a text with a link tappable: a tap hands the first link of the text
/// (an HTML href or a bare http(s) address) to OpenLinkCommand. A text without a link ignores taps.
/// </summary>
public class LinkLabelBehavior : Behavior<Label>
{
    private static readonly Regex LinkRegex =
        new(@"href\s*=\s*[""']([^""']+)[""']|(https?://[^\s""'<>]+)", RegexOptions.IgnoreCase);

    private TapGestureRecognizer _tapGestureRecognizer;

    /// <summary>
    /// Receives the link as a string parameter; nothing opens while it is null.
    /// </summary>
    public ICommand OpenLinkCommand { get; set; }

    protected override void OnAttachedTo(Label label)
    {
        base.OnAttachedTo(label);

        _tapGestureRecognizer = new TapGestureRecognizer();
        _tapGestureRecognizer.Tapped += OnLabelTapped;
        label.GestureRecognizers.Add(_tapGestureRecognizer);
    }

    protected override void OnDetachingFrom(Label label)
    {
        _tapGestureRecognizer.Tapped -= OnLabelTapped;
        label.GestureRecognizers.Remove(_tapGestureRecognizer);

        base.OnDetachingFrom(label);
    }

    private void OnLabelTapped(object sender, TappedEventArgs e)
    {
        var label = (Label)sender;
        var link = FindLink(label.Text ?? label.FormattedText?.ToString());

        if (link != null && OpenLinkCommand != null && OpenLinkCommand.CanExecute(link))
        {
            OpenLinkCommand.Execute(link);
        }
    }

    /// <summary>
    /// Returns null for an empty text or a text without a link.
    /// </summary>
    private static string FindLink(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        var match = LinkRegex.Match(text);
        if (!match.Success)
        {
            return null;
        }

        return match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value;
    }
}
