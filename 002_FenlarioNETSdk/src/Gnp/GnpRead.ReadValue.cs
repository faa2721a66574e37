using System;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.VELDAZO.Commands;
using Fenlario.NET.Sdk.VELDAZO.Types;

namespace Fenlario.NET.Sdk.Properties.Gnp
{
    internal partial class GnpRead
    {
        /// <summary>
        /// Reads the value; with a <see cref="RequestConvert"/>, the request carries the variable it names.
        /// </summary>
        private IObservable<JsonNode> ReadValue(Context ctx, IGnpChannel channel)
        {
            if (RequestConvert == null)
            {
                // With no request converter, this is a plain read and carries no parameter.
                return channel.ReadNullableDst(this, address);
            }

            var request = new GnpReadWriteCommand<JsonNode, JsonNode>(this, value => RequestConvert.Convert.Serialize(value));
            // The parameter is taken from the context when ReadValue is called, not when the
            // result is subscribed.
            return channel.ReadWithParamsNullableDst(request, ctx[RequestConvert.InputName], address);
        }
    }
}
