/*
 * Converts display sizes and pixels into device-independent units and computes the height or width
 * left after subtracting space already used. The remainder can be computed for the current
 * orientation, for portrait, or with separate used amounts for portrait and landscape.
 */
using Microsoft.Maui.Devices;

namespace Cynolin.AutoDb.Services.Ui;

public interface IDisplayService
{
    double DisplayHeightInDip(DisplayInfo displayInfo);
    double DisplayWidthInDip(DisplayInfo displayInfo);
    
    double CalculateRestHeight(DisplayInfo displayInfo, double usedHeight = 0);
    double CalculateRestWidth(DisplayInfo displayInfo, double usedWidth = 0);
    
    double CalculateRestHeightForPortrait(DisplayInfo displayInfo, double usedHeight);
    double CalculateRestWidthForPortrait(DisplayInfo displayInfo, double usedWidth);
    
    double CalculateRestHeightDependingOnOrientation(DisplayInfo displayInfo, double usedHeightPortrait, double usedHeightLandscape);
    double CalculateRestWidthDependingOnOrientation(DisplayInfo displayInfo, double usedWidthPortrait, double usedWidthLandscape);

    double PixelToDip(DisplayInfo displayInfo, double pixel);
}
