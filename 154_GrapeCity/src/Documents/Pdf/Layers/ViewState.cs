/*
 * Tracks which optional content groups are switched on for viewing, printing and export, and
 * answers whether a group or a membership is active in a given mode. The constructor and Reset
 * load the document's default configuration through ApplyConfiguration. ApplyConfiguration fills
 * three sets from the base state and the ON/OFF lists, then runs the view, zoom, print and export
 * usage passes in that order, so later passes override earlier ones for the sets they touch.
 * Per-group UI overrides in _uiStates win over those sets when IsLayerActive answers for a single
 * group. Changing Zoom reruns the zoom, print and export passes against the sets as they already
 * stand.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Localization;

namespace GrapeCity.Documents.Pdf.Layers
{
		public class ViewState
		{
				public enum ViewMode
				{
						View,
						Print,
						Export
				}

				/// <summary>
				/// One set per ViewMode; a group in a set counts as on for that mode, and
				/// IsLayerActive picks the set by mode.
				/// </summary>
				private HashSet<OptionalContentGroup> _viewLayers = new HashSet<OptionalContentGroup>();
				private HashSet<OptionalContentGroup> _printLayers = new HashSet<OptionalContentGroup>();
				private HashSet<OptionalContentGroup> _exportLayers = new HashSet<OptionalContentGroup>();
				/// <summary>
				/// Explicit per-group overrides; an entry here replaces the set lookup for that
				/// group, and a missing entry means no override.
				/// </summary>
				private Dictionary<OptionalContentGroup, bool> _uiStates = new Dictionary<OptionalContentGroup, bool>();

				public readonly EldeRaDocument Doc;
				private OptionalContentConfiguration _configuration;
				/// <summary>
				/// Compared against each group's zoom range in ApplyZoomUsage; the starting value
				/// is 1.
				/// </summary>
				private float _zoom = 1f;
				private bool _ignoreLayersState;
				private ViewMode _mode;

				public ViewState(EldeRaDocument doc, bool ignoreLayersState = false)
				{
						Doc = doc;
						_ignoreLayersState = ignoreLayersState;

						if (Doc != null)
						{
								// A document with neither groups nor a default config leaves
								// _configuration null, which also makes the Zoom setter skip its
								// usage passes.
								if (Doc.OptionalContent.HasGroups || Doc.OptionalContent.HasDefaultConfig)
								{
										ApplyConfiguration(Doc.OptionalContent.DefaultConfig);
								}
						}
				}

				/// <summary>
				/// Only applications whose event is "View" and whose category list holds "View"
				/// count. A view state of ON adds the group to all three sets, OFF removes it from
				/// all three, and any other value leaves the sets alone.
				/// </summary>
				private void ApplyViewUsage()
				{
						if (!_configuration.HasUsageApplications)
						{
								return;
						}

						foreach (var usageApplication in _configuration.UsageApplications)
						{
								if (usageApplication.Event != "View" || usageApplication.Category == null)
								{
										continue;
								}

								foreach (var cat in usageApplication.Category)
								{
										if (cat != "View")
										{
												continue;
										}

										foreach (var layerConfig in usageApplication.Groups)
										{
												if (!layerConfig.HasUsage || !layerConfig.Usage.HasView)
												{
														continue;
												}

												var viewState = (LayerContentState?)layerConfig.Usage.View.ViewState;

												switch (viewState)
												{
														case LayerContentState.ON:
																_viewLayers.Add(layerConfig);
																_printLayers.Add(layerConfig);
																_exportLayers.Add(layerConfig);
																break;

														case LayerContentState.OFF:
																_viewLayers.Remove(layerConfig);
																_printLayers.Remove(layerConfig);
																_exportLayers.Remove(layerConfig);
																break;

														default:
																break;
												}
										}
								}
						}
				}

				/// <summary>
				/// Same filter as the view pass, but with category "Zoom". The range is half-open:
				/// with min 0.5 and max 2, zoom 1 adds the group to all three sets, while zoom 2
				/// removes it, because the upper bound is excluded.
				/// </summary>
				private void ApplyZoomUsage()
				{
						if (!_configuration.HasUsageApplications)
						{
								return;
						}

						foreach (var usageApplication in _configuration.UsageApplications)
						{
								if (usageApplication.Event != "View" || usageApplication.Category == null)
								{
										continue;
								}

								foreach (var cat in usageApplication.Category)
								{
										if (cat != "Zoom")
										{
												continue;
										}

										foreach (var layerConfig in usageApplication.Groups)
										{
												if (!layerConfig.HasUsage || !layerConfig.Usage.HasZoom)
												{
														continue;
												}

												var min = layerConfig.Usage.Zoom.Min;
												var max = layerConfig.Usage.Zoom.Max;

												if (_zoom >= min && _zoom < max)
												{
														_viewLayers.Add(layerConfig);
														_printLayers.Add(layerConfig);
														_exportLayers.Add(layerConfig);
												}
												else
												{
														_viewLayers.Remove(layerConfig);
														_printLayers.Remove(layerConfig);
														_exportLayers.Remove(layerConfig);
												}
										}
								}
						}
				}

				/// <summary>
				/// Touches only the print set. It runs after the view and zoom passes, so a print
				/// usage of OFF can hide a group from printing that those passes turned on.
				/// </summary>
				private void ApplyPrintUsage()
				{
						if (!_configuration.HasUsageApplications)
						{
								return;
						}

						foreach (var usageApplication in _configuration.UsageApplications)
						{
								if (usageApplication.Event != "Print" || usageApplication.Category == null)
								{
										continue;
								}

								foreach (var cat in usageApplication.Category)
								{
										if (cat != "Print")
										{
												continue;
										}

										foreach (var layerConfig in usageApplication.Groups)
										{
												if (!layerConfig.HasUsage || !layerConfig.Usage.HasPrint)
												{
														continue;
												}

												var printState = (LayerContentState?)layerConfig.Usage.Print.PrintState;

												switch (printState)
												{
														case LayerContentState.ON:
																_printLayers.Add(layerConfig);
																break;

														case LayerContentState.OFF:
																_printLayers.Remove(layerConfig);
																break;

														default:
																break;
												}
										}
								}
						}
				}

				/// <summary>
				/// Touches only the export set and runs last, so its ON/OFF result is final for
				/// export.
				/// </summary>
				private void ApplyExportUsage()
				{
						if (!_configuration.HasUsageApplications)
						{
								return;
						}

						foreach (var usageApplication in _configuration.UsageApplications)
						{
								if (usageApplication.Event != "Export" || usageApplication.Category == null)
								{
										continue;
								}

								foreach (var cat in usageApplication.Category)
								{
										if (cat != "Export")
										{
												continue;
										}

										foreach (var layerConfig in usageApplication.Groups)
										{
												if (!layerConfig.HasUsage || !layerConfig.Usage.HasExport)
												{
														continue;
												}

												var exportState = (LayerContentState?)layerConfig.Usage.Export.ExportState;

												switch (exportState)
												{
														case LayerContentState.ON:
																_exportLayers.Add(layerConfig);
																break;

														case LayerContentState.OFF:
																_exportLayers.Remove(layerConfig);
																break;

														default:
																break;
												}
										}
								}
						}
				}

				public void ApplyConfiguration(OptionalContentConfiguration configuration)
				{
						// A null document returns before the argument check, so a null
						// configuration does not throw in that case.
						if (Doc == null)
						{
								return;
						}

						if (configuration == null)
						{
								throw new ArgumentNullException("configuration");
						}

						// Passing the configuration already applied does nothing; Reset clears
						// _configuration first so that it can force a reapply.
						if (_configuration == configuration)
						{
								return;
						}

						_configuration = configuration;

						// Any base state other than ON or OFF keeps the three sets as they were,
						// and only the usage passes below change them.
						switch ((LayersBaseState)_configuration.BaseState)
						{
								// Starts with every document group on in all modes, then removes
								// each group named in the configuration's OFF list.
								case LayersBaseState.ON:
										{
												_viewLayers.Clear();
												var viewSet = _viewLayers;
												var array = Doc.OptionalContent.Groups;
												CollectionExtensions.AddAllToHashSet<OptionalContentGroup>(viewSet, array);
												_printLayers.Clear();
												var printSet = _printLayers;
												var array2 = Doc.OptionalContent.Groups;
												CollectionExtensions.AddAllToHashSet<OptionalContentGroup>(printSet, array2);
												_exportLayers.Clear();
												var exportSet = _exportLayers;
												var array3 = Doc.OptionalContent.Groups;
												CollectionExtensions.AddAllToHashSet<OptionalContentGroup>(exportSet, array3);

												if (_configuration.HasOFF)
												{
														foreach (var layer in _configuration.OFF)
														{
																_viewLayers.Remove(layer);
																_printLayers.Remove(layer);
																_exportLayers.Remove(layer);
														}
												}

												break;
										}

								// Starts with every set empty, then adds only the groups named in
								// the configuration's ON list.
								case LayersBaseState.OFF:
										{
												_viewLayers.Clear();
												_printLayers.Clear();
												_exportLayers.Clear();

												if (_configuration.HasON)
												{
														foreach (var layer in _configuration.ON)
														{
																_viewLayers.Add(layer);
																_printLayers.Add(layer);
																_exportLayers.Add(layer);
														}
												}

												break;
										}
						}

						// The order matters: the print and export passes must run after the view
						// and zoom passes, which write to all three sets, or those passes would
						// undo them.
						ApplyViewUsage();
						ApplyZoomUsage();
						ApplyPrintUsage();
						ApplyExportUsage();
				}

				/// <summary>
				/// A null state removes the override, so the group falls back to the mode sets.
				/// </summary>
				public void SetLayerUIState(OptionalContentGroup layer, bool? state)
				{
						if (state.HasValue)
						{
								_uiStates[layer] = state.Value;
						}
						else
						{
								_uiStates.Remove(layer);
						}
				}

				public void SetLayerUIState(string layerName, bool? state)
				{
						OptionalContentGroup group;

						// Throws if there is no document or no group has this name, so an unknown
						// name is never stored.
						if (Doc == null || (group = Doc.OptionalContent.GetLayer(layerName)) == null)
						{
								throw new Exception(string.Format(Strings.LayerNotFound, layerName));
						}

						SetLayerUIState(group, state);
				}

				/// <summary>
				/// Each element must be a string (looked up by name) or a group; anything else that
				/// is not a string goes to the group cast and throws there.
				/// </summary>
				public void SetLayersUIState(
						bool? state, params object[] layers)
				{
						foreach (var layer in layers)
						{
								if (layer is string)
								{
										SetLayerUIState((string) layer, state);
								}
								else
								{
										SetLayerUIState((OptionalContentGroup) layer, state);
								}
						}
				}

				/// <summary>
				/// Applies the state to every document group that IsListed does not match. With no
				/// document or no groups it does nothing.
				/// </summary>
				public void SetLayersUIStateExcept(bool? state, params object[] layers)
				{
						if (Doc == null || !Doc.OptionalContent.HasGroups)
						{
								return;
						}

						foreach (var layer in Doc.OptionalContent.Groups)
						{
								if (!IsListed(layers, layer))
								{
										SetLayerUIState(layer, state);
								}
						}
				}

				/// <summary>
				/// Returns null when no override is set; this does not mean the group is off.
				/// </summary>
				public bool? GetLayerUIState(OptionalContentGroup layer)
				{
						if (_uiStates.TryGetValue(layer, out var state))
						{
								return state;
						}

						return null;
				}

				public bool? GetLayerUIState(string layerName)
				{
						OptionalContentGroup group;

						if (Doc == null || (group = Doc.OptionalContent.GetLayer(layerName)) == null)
						{
								throw new Exception(string.Format(Strings.LayerNotFound, layerName));
						}

						return GetLayerUIState(group);
				}

				public void Reset()
				{
						// Clears the UI overrides as well as the mode sets, so every group
						// afterwards follows the configuration alone.
						_uiStates.Clear();
						_viewLayers.Clear();
						_printLayers.Clear();
						_exportLayers.Clear();

						if (Doc != null)
						{
								if (Doc.OptionalContent.HasGroups || Doc.OptionalContent.HasDefaultConfig)
								{
										// Clearing the field first defeats the same-configuration
										// check in ApplyConfiguration, so the default config is
										// applied again from scratch.
										_configuration = null;
										ApplyConfiguration(Doc.OptionalContent.DefaultConfig);
								}
						}
				}

				public bool IsLayerActive(object layer)
				{
						return IsLayerActive(layer, _mode);
				}

				/// <summary>
				/// Checks in a fixed order. A missing document gives true. The argument is then
				/// resolved: a name is looked up and throws if unknown, and anything that is
				/// neither a name nor an identifier throws ArgumentException. Only after that do
				/// IgnoreLayersState and a document with no groups or default config return true.
				/// </summary>
				public bool IsLayerActive(object layer, ViewMode mode)
				{
						if (Doc == null)
						{
								return true;
						}

						// A null argument fails both casts and reaches the ArgumentException
						// below.
						OptionalContentIdentifier optional = layer as OptionalContentIdentifier;

						if (optional == null)
						{
								var name = layer as string;

								if (name != null)
								{
										OptionalContentGroup group;

										if (Doc.OptionalContent.HasGroups && ((group = Doc.OptionalContent.Groups.FindByName(name)) != null))
										{
												optional = group;
										}
										else
										{
												throw new Exception(string.Format(Strings.LayerNotFound, name));
										}
								}
						}

						if (optional == null)
						{
								throw new ArgumentException("layer");
						}

						if (_ignoreLayersState)
						{
								return true;
						}

						if (!Doc.OptionalContent.HasGroups && !Doc.OptionalContent.HasDefaultConfig)
						{
								return true;
						}

						var group2 = optional as OptionalContentGroup;

						if (group2 != null)
						{
								// A group from another document is treated as active, because
								// these sets only describe this document.
								if (group2.Doc != Doc)
								{
										return true;
								}

								// The UI override applies only when a group is asked about
								// directly; the membership path below reads the mode sets only.
								if (_uiStates.TryGetValue(group2, out var flag))
								{
										return flag;
								}

								switch (mode)
								{
										case ViewMode.Print:
										{
												return _printLayers.Contains(group2);
										}
										case ViewMode.Export:
										{
												return _exportLayers.Contains(group2);
										}
										default:
										{
												return _viewLayers.Contains(group2);
										}
								}
						}

						// Any identifier that is not a group is treated as a membership. A
						// membership from another document, or one with no groups or an empty
						// group list, counts as active.
						var visInfo = (OptionalContentMembership) optional;

						if (visInfo.Doc != Doc)
						{
								return true;
						}

						if (!visInfo.HasGroups)
						{
								return true;
						}

						var list = visInfo.Groups;

						if (list.Count <= 0)
						{
								return true;
						}

						// A missing visibility policy defaults to AnyOn.
						OptionalContentMembershipVisibilityPolicy policy =
								visInfo.VisibilityPolicy.GetEnumValue(OptionalContentMembershipVisibilityPolicy.AnyOn);

						HashSet<OptionalContentGroup> cats;

						switch (mode)
						{
								case ViewMode.Print:
								{
										cats = _printLayers;
										break;
								}
								case ViewMode.Export:
								{
										cats = _exportLayers;
										break;
								}
								default:
								{
										cats = _viewLayers;
										break;
								}
						}

						// Example with member groups A and B, where only A is in the chosen set:
						// AllOn gives false, AllOff gives false, AnyOff gives true and AnyOn gives
						// true.
						switch (policy)
						{
								case OptionalContentMembershipVisibilityPolicy.AllOn:
								{
										foreach (var item in list)
										{
												if (!cats.Contains(item))
												{
														return false;
												}
										}

										return true;
								}
								case OptionalContentMembershipVisibilityPolicy.AllOff:
								{
										foreach (var item in list)
										{
												if (cats.Contains(item))
												{
														return false;
												}
										}

										return true;
								}
								case OptionalContentMembershipVisibilityPolicy.AnyOff:
								{
										foreach (var item in list)
										{
												if (!cats.Contains(item))
												{
														return true;
												}
										}

										return false;
								}
								// AnyOn gives true as soon as one member group is found in the
								// set.
								default: // AnyOn
								{
										foreach (var item in list)
										{
												if (cats.Contains(item))
												{
														return true;
												}
										}

										return false;
								}
						}
				}

				public bool IsLayerVisible(object layer)
				{
						return IsLayerActive(layer, ViewMode.View);
				}

				public bool IsLayerPrintable(object layer)
				{
						return IsLayerActive(layer, ViewMode.Print);
				}

				public bool IsLayerExportable(object layer)
				{
						return IsLayerActive(layer, ViewMode.Export);
				}

				/// <summary>
				/// Null until a configuration has been applied.
				/// </summary>
				public OptionalContentConfiguration CurrentConfiguration
				{
						get
						{
								return _configuration;
						}
				}

				public float Zoom
				{
						get
						{
								return _zoom;
						}

						set
						{
								// Exact float comparison, so setting the same value skips the
								// recomputation. A change does not redo the base state or the view
								// pass; the zoom, print and export passes act on the sets as they
								// already are.
								if (_zoom != value)
								{
										_zoom = value;

										if (_configuration != null)
										{
												ApplyZoomUsage();
												ApplyPrintUsage();
												ApplyExportUsage();
										}
								}
						}
				}

				/// <summary>
				/// Used by the one-argument IsLayerActive; it starts as View, the enum's first
				/// value.
				/// </summary>
				public ViewMode Mode
				{
						get
						{
								return _mode;
						}

						set
						{
								_mode = value;
						}
				}

				/// <summary>
				/// When true, IsLayerActive still validates and resolves the layer argument, but
				/// then returns true without consulting any state.
				/// </summary>
				public bool IgnoreLayersState
				{
						get
						{
								return _ignoreLayersState;
						}

						set
						{
								_ignoreLayersState = value;
						}
				}

				/// <summary>
				/// Group entries match by reference and string entries match the group's Name with
				/// ordinal, case-sensitive equality; entries of any other type never match.
				/// </summary>
				private static bool IsListed(object[] layers, OptionalContentGroup layer)
				{
						foreach (var item in layers)
						{
								if (item is OptionalContentGroup)
								{
										if (layer == (OptionalContentGroup) item)
										{
												return true;
										}
								}
								else if (item is string)
								{
										if (layer.Name == (string) item)
										{
												return true;
										}
								}
						}

						return false;
				}
		}
}
