/*
 * Converts DisplayInfo pixel sizes to device-independent units by dividing by density, and
 * subtracts the space the caller has already used to give what remains. Height and width methods
 * mirror each other. The ForPortrait methods swap axes outside portrait so they always measure the
 * portrait dimension. The DependingOnOrientation methods keep the current axis and only choose
 * which used amount to subtract.
 */
using Microsoft.Maui.Devices;

namespace Cynolin.AutoDb.Services.Ui
{
    public class DisplayService : IDisplayService
    {
        public double DisplayHeightInDip(DisplayInfo displayInfo)
        {
	        return PixelToDip(displayInfo, displayInfo.Height);
        }

        public double DisplayWidthInDip(DisplayInfo displayInfo)
        {
	        return PixelToDip(displayInfo, displayInfo.Width);
        }

        public double CalculateRestHeight(DisplayInfo displayInfo, double usedHeight)
        {
            return PixelToDip(displayInfo, displayInfo.Height) - usedHeight;
        }

        public double CalculateRestWidth(DisplayInfo displayInfo, double usedWidth)
        {
            return PixelToDip(displayInfo, displayInfo.Width) - usedWidth;
        }

        public double CalculateRestHeightForPortrait(DisplayInfo displayInfo, double usedHeight)
        {
            // Any orientation other than Portrait, including Unknown, takes Width, so a landscape
            // reading still gives the portrait height.
            var orientedHeight = displayInfo.Orientation == DisplayOrientation.Portrait
                ? displayInfo.Height
                : displayInfo.Width;
            return PixelToDip(displayInfo, orientedHeight) - usedHeight;
        }

        public double CalculateRestWidthForPortrait(DisplayInfo displayInfo, double usedWidth)
        {
	        // Mirror of the height case: outside Portrait the Height value stands for the portrait
	        // width.
	        var orientedWidth = displayInfo.Orientation == DisplayOrientation.Portrait
                ? displayInfo.Width
                : displayInfo.Height;

            return PixelToDip(displayInfo, orientedWidth) - usedWidth;
        }

        public double CalculateRestHeightDependingOnOrientation(
            DisplayInfo displayInfo,
            double usedHeightPortrait,
            double usedHeightLandscape)
        {
            // Only the subtracted amount depends on orientation; the Height axis is used either
            // way.
            if (displayInfo.Orientation == DisplayOrientation.Portrait)
            {
                return PixelToDip(displayInfo, displayInfo.Height) - usedHeightPortrait;
            }

            return PixelToDip(displayInfo, displayInfo.Height) - usedHeightLandscape;
        }

        public double CalculateRestWidthDependingOnOrientation(
            DisplayInfo displayInfo,
            double usedWidthPortrait,
            double usedWidthLandscape)
        {
            // Same as the height variant: the Width axis is used in both orientations.
            if (displayInfo.Orientation == DisplayOrientation.Portrait)
            {
                return PixelToDip(displayInfo, displayInfo.Width) - usedWidthPortrait;
            }

            return PixelToDip(displayInfo, displayInfo.Width) - usedWidthLandscape;
        }

        public double PixelToDip(DisplayInfo displayInfo, double pixel)
        {
            // Example: 1080 pixels at density 3 gives 360, and CalculateRestHeight with usedHeight
            // 100 then returns 260.
            return pixel / displayInfo.Density;
        }
    }
}
