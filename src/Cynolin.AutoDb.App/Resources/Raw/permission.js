// Motion sensors of the 360° view (VrPage): iOS 13 and newer hand orientation events to a page only
// after the user has allowed them with a tap, so only there the hint with its button is shown.
var PERMISSION = {
    /**
     * Shows the hint where the sensors must be allowed first (called when the page has loaded).
     */
    showBewegungssensorHinweis: function () {
        if (typeof DeviceOrientationEvent !== "undefined" && typeof DeviceOrientationEvent.requestPermission === "function") {
            document.querySelector(".divBewegungssensor").style.display = "block";
        }
    },

    /**
     * Asks for the sensors (button of the hint); once they are allowed the hint goes and the
     * panorama follows the phone.
     */
    requestPermission: function () {
        DeviceOrientationEvent.requestPermission().then(function (state) {
            if (state === "granted") {
                document.querySelector(".divBewegungssensor").style.display = "none";
            }
        });
    }
};
