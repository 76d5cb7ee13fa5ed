/*
 * Decides, for each node that owns parameters, whether its parameter type data needs a fix for
 * this IED. The constructor reads the IED version once, from its order-code info or, failing that,
 * from an external version. Each lookup then checks that version and the node's FunctionID to
 * return either a metadata override or the shared empty result.
 */
using System;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.Utility.Exceptions;
using DRAVEVIO.PCM.Utility.Logging;
using ParameterDispatcher.ParameterReader.Metadata;
using ParameterDispatcher.ParameterReader.TypedataFixes;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ParameterTypedataFixes
{
      internal class ParameterTypedataFixesProvider : IParameterTypedataFixesProvider
      {
            private readonly IPCMNavigatorStructureObject _iedNso;
            private readonly Version _iedVersion;

            public ParameterTypedataFixesProvider(IPCMNavigatorStructureObject iedNso)
            {
                  if (iedNso == null)
                  {
                        throw new ArgumentNullException("iedNso");
                  }

                  _iedNso = iedNso;
                  // Computed only once. A failed read yields version 0.0 instead of throwing.
                  _iedVersion = GetIedVersion();
            }

            public virtual IParameterTypedataFixes GetParameterFixes(IPCMNavigatorStructureObject parameterOwningNso)
            {
                  var functionId = GetFunctionIdFromNso(parameterOwningNso);
                  // Applies only to IED major versions 0 to 2, and the 0.0 from a failed read also
                  // qualifies. For the matching function, the returned metadata points to a
                  // different function node id.
                  if (_iedVersion.Major <= 2 && functionId == "fcd50ad1-0a9a-45da-b1fb-d5cb8e45c77b")
                  {
                        return new ParameterTypedataFixes
                        {
                              ParameterMetadata = new ParameterMetadata
                              {
                                    FunctionNsoId = "fcd50ad1-0a9a-45da-b1fb-d5cb8e45c77a"
                              }
                        };
                  }

                  return ParameterTypedataFixes.Empty;
            }

            private Version GetIedVersion()
            {
                  try
                  {
                        var orderCodeVersionInfo = ConPackUtilities.ConPackUtilities.GetOrderCodeVersionInfo(_iedNso);
                        var iedVersionString = orderCodeVersionInfo != null
                                                     ? orderCodeVersionInfo.IED_Version
                                                     : ConPackUtilities.ConPackUtilities.GetExternalIedVersion(_iedNso);
                        return new Version(iedVersionString);
                  }
                  catch (Exception e)
                  {
                        // Any failure, including a version string that cannot be parsed, is passed
                        // to a warning tool message instead of being thrown.
                        var warningText = "Failed to determine the IED version! PST patching mechanism won't work as expected." + e;
                        new PCMToolMessage(warningText, Category.Warning);
                        return new Version();
                  }
            }

            public static string GetFunctionIdFromNso(IPCMNavigatorStructureObject nso)
            {
                  // Nodes without a FunctionID property give an empty string, which never matches
                  // the id checked above.
                  var functionID = string.Empty;

                  if (nso.Dso.HasProperty("FunctionID"))
                  {
                        functionID = (string)nso.Dso.GetPropertyValue("FunctionID");
                  }

                  return functionID;
            }

            protected IPCMNavigatorStructureObject IedNso
            {
                  get { return _iedNso; }
            }
      }
}
