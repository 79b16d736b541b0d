using System.Text.RegularExpressions;
using System.Windows.Input;

namespace Cynolin.AutoDb.App.Helper;

/// <summary>
/// Makes a label holding an HTML text with a link tappable: a tap hands the first href of the
/// text to OpenLinkCommand. A text without a link ignores taps.
/// </summary>
public class LinkLabelBehavior : Behavior<Label>
{
    private static readonly Regex LinkRegex =
        new(@"href\s*=\s*[""']([^""']+)[""']", RegexOptions.IgnoreCase);

    private TapGestureRecognizer _tapGestureRecognizer;

    /// <summary>
    /// Receives the link as a string parameter.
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
        var match = LinkRegex.Match(((Label)sender).Text ?? string.Empty);

        if (match.Success)
        {
            OpenLinkCommand.Execute(match.Groups[1].Value);
        }
    }
}
