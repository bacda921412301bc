// Stand-in for CloudNimble.BlazorEssentials (not served here): StateHasChangedConfig.
namespace CloudNimble.BlazorEssentials
{

    /// <summary>
    /// Holds the StateHasChanged of the component that shows a state object; a no-op until a component sets it.
    /// </summary>
    public class StateHasChangedConfig
    {

        /// <summary>
        /// The action that re-renders the component.
        /// </summary>
        public Action Action { get; set; } = () => { };

    }

}
