/*
 * Shows a 360-degree image in a WebView by generating an HTML page that loads panolens on top of
 * three.js. The image URL comes in as a navigation query parameter, and the page is rebuilt from
 * that stored URL whenever the main display changes while display following is on. The generated
 * page also shows a hint that motion sensors must be enabled, with a button that requests that
 * permission.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Cynolin.AutoDb.Constants;

namespace Cynolin.AutoDb.App.ViewModels.VrPage
{
    public class VrPageViewModel : Base.BaseViewModel, IQueryAttributable
    {
        public VrPageViewModel()
        {
            BackCommand = new Command(async () => await Back());

            // Rotation and other display changes rebuild the page so the panorama is redrawn for
            // the new size, while the page is loaded (FollowDisplay).
            DeviceDisplay.Current.MainDisplayInfoChanged += Current_MainDisplayInfoChanged;
        }

        private void Current_MainDisplayInfoChanged(object sender,DisplayInfoChangedEventArgs e)
        {
            // Clearing the source first means the view sees a different value before the same HTML
            // is set again.
            WebViewSource = "";
            WebViewSource = Html(_url);
        }

        public void FollowDisplay(bool follow)
        {
            // The handler is always removed first, so repeated calls with true never subscribe it
            // twice, and false leaves it unsubscribed.
            DeviceDisplay.Current.MainDisplayInfoChanged -= Current_MainDisplayInfoChanged;
            if (follow) DeviceDisplay.Current.MainDisplayInfoChanged += Current_MainDisplayInfoChanged;
        }

        public ICommand BackCommand { get; private set; }

        private string _webViewSource;
        private string _url;
        public string WebViewSource
        {
            get => _webViewSource;
            set
            {
                _webViewSource = value;
                OnPropertyChanged(nameof(WebViewSource));
            }
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey(QueryConstants.UrlImage360))
            {
                // A value that is not a string becomes null here, and without the key the current
                // source stays in place.
                _url = query[QueryConstants.UrlImage360] as string;
                WebViewSource = Html(_url);
            }
        }

        private string Html(string image)
        {
            // The image URL is JavaScript-encoded, so quotes or backslashes in it cannot end the
            // single-quoted literal passed to ImagePanorama.
            return @"<html>" +
@"<head>" +
@"<meta name=""viewport"" content=""width=device-width, user-scalable=yes, minimum-scale=1.0, maximum-scale=1.0"">" +
@"<script src=""three.min.js""></script>" +
@"<script src=""panolens.min.js""></script>" +
@"<script src=""permission.js""></script>" +
@"<link rel=""stylesheet"" href=""style.css"">" +
@"</head>" +
@"<body style=""margin:0;"" onLoad=""PERMISSION.showBewegungssensorHinweis()"">" +
@"<div class=""divBewegungssensor"">Um die VR-Ansicht nutzen zu können, müssen die Bewegungssensoren aktiviert sein.<br/>" +
@"<input type=""button"" value=""JETZT AKTIVIEREN"" class=""btnBewegungssensor"" onClick=""PERMISSION.requestPermission()"" />" +
@"</div>" +
@"<script>" +
$"const panorama = new PANOLENS.ImagePanorama('{HttpUtility.JavaScriptStringEncode(image)}');"+
@"const viewer = new PANOLENS.Viewer();viewer.add(panorama);viewer.enableControl(1); //sensors</script></body></html>";
        }
    }
}
