namespace GarroLio.TalleTec.Blazor.Admin.Client.Models
{

    /// <summary>
    /// How a <see cref="MintProgress"/> message is shown to the user.
    /// </summary>
    public enum Severity
    {
        None,
        Info,
        Progress,
        Warning,
        Error
    }

}
