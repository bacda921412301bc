// Stand-in for Vidazor (not served here): VidazorVideo.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Vidazor
{

    /// <summary>
    /// A video element with the given attributes and sources.
    /// </summary>
    public class VidazorVideo : ComponentBase
    {

        #region Fields

        private ElementReference video;

        #endregion

        #region Parameters

        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? Attributes { get; set; }

        [Parameter] public RenderFragment? ChildContent { get; set; }

        [Inject] private IJSRuntime JS { get; set; } = default!;

        #endregion

        #region Methods

        /// <summary>
        /// Starts the video.
        /// </summary>
        public void Play() => _ = JS.InvokeVoidAsync("vidazor.play", video).AsTask();

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "video");
            builder.AddMultipleAttributes(1, Attributes);
            builder.AddElementReferenceCapture(2, element => video = element);
            builder.AddContent(3, ChildContent);
            builder.CloseElement();
        }

        #endregion

    }

}
