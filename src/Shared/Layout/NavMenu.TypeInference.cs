/*
 * Builds a CascadingValue component in a render tree, and C# infers its TValue from the value
 * passed in, so the caller need not name the type.
 */
using CloudNimble.BlazorEssentials;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using System.Text.Json;

namespace __Blazor.GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout.NavMenu
{
    internal static class TypeInference
    {
        public static void CreateCascadingValue_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, bool __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
            // The caller supplies each sequence number, which should stay the same across renders
            // so Blazor can match frames when it compares them.
            __builder.OpenComponent<global::Microsoft.AspNetCore.Components.CascadingValue<TValue>>(seq);
            __builder.AddAttribute(__seq0, "Value", __arg0);
            // IsFixed true makes descendants read the value once and stop tracking later changes.
            __builder.AddAttribute(__seq1, "IsFixed", __arg1);
            __builder.AddAttribute(__seq2, "ChildContent", __arg2);
            __builder.CloseComponent();
        }
    }
}
