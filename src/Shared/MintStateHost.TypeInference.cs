/*
 * Builds a CascadingValue component in a render tree, and C# infers its TValue from the value
 * passed in; because IsFixed is not set, descendants are notified when the value changes.
 */
using BlazarLabs.BlazarChain.Core;
using CloudNimble.BlazorEssentials;
using Microsoft.AspNetCore.Components;
using Nethereum.RPC.NonceServices;
using Nethereum.Web3;
using System.Numerics;

namespace __Blazor.GarroLio.TalleTec.Blazor.Admin.Client.Shared.MintStateHost
{
    internal static class TypeInference
    {
        public static void CreateCascadingValue_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::Microsoft.AspNetCore.Components.CascadingValue<TValue>>(seq);
            // Attributes attach only to the component still open, so they must come after
            // OpenComponent and before CloseComponent.
            __builder.AddAttribute(__seq0, "Value", __arg0);
            __builder.AddAttribute(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
    }
}
