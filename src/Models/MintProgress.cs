namespace GarroLio.TalleTec.Blazor.Admin.Client.Models
{

    /// <summary>
    /// The message shown to the user for the current step of a mint.
    /// </summary>
    public class MintProgress
    {

        #region Properties

        /// <summary>
        /// How the message is shown.
        /// </summary>
        public Severity Severity { get; set; }

        /// <summary>
        /// The text shown to the user.
        /// </summary>
        public string DisplayText { get; set; }

        /// <summary>
        /// The value the back end sent with the step.
        /// </summary>
        public string AdditionalDetails { get; set; }

        #endregion

    }

}
