/*
 * Catel serializer modifier that stores ReleaseChannelActionBase.Version as text. SemanticVersion
 * values become strings when serialized, and non-empty strings are parsed back when deserialized;
 * other members pass through unchanged.
 */
using Catel.Runtime.Serialization;

namespace ProductSuiteManager.Serialization
{
    public class ReleaseChannelActionBaseModifier : SerializerModifierBase<ReleaseChannelActionBase>
    {
        #region Methods
        public override void DeserializeMember(ISerializationContext context, MemberValue memberValue)
        {
            if (memberValue.Name.Equals(nameof(ReleaseChannelActionBase.Version)))
            {
                var metadataValue = memberValue.Value as string;
                // Null or empty text is passed on unchanged, so an absent version is never parsed.
                if (!string.IsNullOrEmpty(metadataValue))
                {
                    memberValue.Value = SemVersion.SemanticVersion.Parse(metadataValue);
                }
            }

            base.DeserializeMember(context, memberValue);
        }

        public override void SerializeMember(ISerializationContext context, MemberValue memberValue)
        {
            if (memberValue.Name.Equals(nameof(ReleaseChannelActionBase.Version)))
            {
                var metadataValue = memberValue.Value as SemVersion.SemanticVersion;
                // A null Version stays null instead of being written as text.
                if (metadataValue is not null)
                {
                    memberValue.Value = metadataValue.ToString();
                }
            }

            base.SerializeMember(context, memberValue);
        }
        #endregion
    }
}
