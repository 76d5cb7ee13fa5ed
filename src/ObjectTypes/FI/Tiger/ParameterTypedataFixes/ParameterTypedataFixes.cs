/*
 * Carries optional parameter metadata overrides. The shared Empty instance is created lazily, only
 * once, and holds no metadata, so it stands for "no fix".
 */
using System;
using ParameterDispatcher.ParameterReader.Metadata.Interfaces;
using ParameterDispatcher.ParameterReader.TypedataFixes;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ParameterTypedataFixes
{
    internal class ParameterTypedataFixes : IParameterTypedataFixes
    {
        public IParameterMetadata ParameterMetadata { get; set; }

        public static ParameterTypedataFixes Empty
        {
            get { return _empty.Value; }
        }

        private static readonly Lazy<ParameterTypedataFixes> _empty = new Lazy<ParameterTypedataFixes>(() => new ParameterTypedataFixes());
    }
}
