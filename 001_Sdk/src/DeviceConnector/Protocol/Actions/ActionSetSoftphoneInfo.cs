namespace Fenlario.NET.Sdk.DeviceConnector.Protocol.Actions
{
    /// <summary>
    /// Registers the calling application as a softphone with Fenlario Direct.
    /// </summary>
    public class ActionSetSoftphoneInfo : ActionBase
    {
        /// <summary>
        /// Instance constructor.
        /// </summary>
        /// <param name="id">The softphone id, a GUID in text form.</param>
        /// <param name="name">The softphone name.</param>
        public ActionSetSoftphoneInfo(string id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        /// <inheritdoc/>
        public override string Action => "setSoftphoneInfo";

        /// <summary>
        /// The softphone id, a GUID in text form.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// The softphone name.
        /// </summary>
        public string Name { get; }
    }
}
