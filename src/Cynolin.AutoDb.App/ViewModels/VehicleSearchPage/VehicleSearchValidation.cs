/*
 * Holds validation flags for the HSN and TSN fields. The derived properties combine each field's
 * empty and too-long flags, and FormIsInvalid combines both fields.
 */
using Cynolin.AutoDb.App.ViewModels.Base;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchPage;

public class VehicleSearchValidation
{
    public bool HsnIsEmpty { get; set; }
    public bool HsnIsTooLong { get; set; }
    public bool HsnIsInvalid => HsnIsEmpty || HsnIsTooLong;
    
    public bool TsnIsEmpty { get; set; }
    public bool TsnIsTooLong { get; set; }
    public bool TsnIsInvalid => TsnIsEmpty || TsnIsTooLong;

    public bool FormIsInvalid => HsnIsInvalid || TsnIsInvalid;

    /// <summary>
    /// Starts true. ResetValidation does not touch it, so only outside code can clear it.
    /// </summary>
    public bool FormFirstLoad { get; set; } = true;

    /// <summary>
    /// Clears only the four stored flags, which makes every derived Invalid property false.
    /// </summary>
    public void ResetValidation()
    {
        HsnIsEmpty = false;
        HsnIsTooLong = false;
        TsnIsEmpty = false;
        TsnIsTooLong = false;
    }
}
