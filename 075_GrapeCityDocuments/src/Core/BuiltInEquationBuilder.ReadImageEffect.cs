/*
 * Turns one Office 2010 drawing image-effect element into an entry in an EffectList.
 * ReadImageEffect reads the local name of the element's first child, adds the matching EffectKind
 * to the list, and then copies any optional attributes the child carries onto the new effect. Most
 * amount and transparency values are converted through ThousandthsToFraction, while blur radius
 * and colour temperature are copied unchanged. Background removal hands its attribute reading to
 * ReadBackgroundRemoval. After that branch, the wrapper's Visible attribute is copied onto
 * whatever effect was created, and a child with an unknown name adds nothing.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Office2010.Drawing;
using EffectKind = GrapeCity.Documents.Word.EffectKind;

namespace GrapeCity.Documents.Core
{
	internal partial class BuiltInEquationBuilder
	{
		/// <summary>
		/// Works by side effect only: it appends at most one effect to the caller's list and
		/// returns nothing. Each branch of the chain below makes a single Add call, so one call can
		/// never produce two entries.
		/// </summary>
		private void ReadImageEffect(ImageEffect imageEffect, EffectList effects)
		{
			// Stays null unless a branch below adds an effect. The final Visible step tests it, so
			// an unrecognized child name skips that step.
			FormattingEffect effect = null;
			// Only the first child is examined, and any further children of the wrapper are
			// ignored here.
			OpenXmlElement firstChild = imageEffect.FirstChild;
			// Dispatch uses the XML local name, so the namespace prefix in the source markup has
			// no effect on which branch is taken.
			string localName = firstChild.LocalName;
			// Each test is an exact, case-sensitive ordinal string comparison tried in order, and
			// the first match skips the rest. For example, a child named saturation fails the 22
			// artistic names, then brightnessContrast and colorTemperature, and so takes the
			// Saturation2 branch. A name matching none of the 27 strings leaves effect null.
			if (!(localName == "artisticBlur"))
			{
				if (!(localName == "artisticCement"))
				{
					if (!(localName == "artisticChalkSketch"))
					{
						if (!(localName == "artisticCrisscrossEtching"))
						{
							if (!(localName == "artisticCutout"))
							{
								if (!(localName == "artisticFilmGrain"))
								{
									if (!(localName == "artisticGlass"))
									{
										if (!(localName == "artisticGlowDiffused"))
										{
											if (!(localName == "artisticGlowEdges"))
											{
												if (!(localName == "artisticLightScreen"))
												{
													if (!(localName == "artisticLineDrawing"))
													{
														if (!(localName == "artisticMarker"))
														{
															if (!(localName == "artisticMosiaicBubbles"))
															{
																if (!(localName == "artisticPaintBrush"))
																{
																	if (!(localName == "artisticPaintStrokes"))
																	{
																		if (!(localName == "artisticPastelsSmooth"))
																		{
																			if (!(localName == "artisticPencilGrayscale"))
																			{
																				if (!(localName == "artisticPencilSketch"))
																				{
																					if (!(localName == "artisticPhotocopy"))
																					{
																						if (!(localName == "artisticPlasticWrap"))
																						{
																							if (!(localName == "artisticTexturizer"))
																							{
																								if (!(localName == "artisticWatercolorSponge"))
																								{
																									if (!(localName == "brightnessContrast"))
																									{
																										if (!(localName == "colorTemperature"))
																										{
																											if (!(localName == "saturation"))
																											{
																												if (!(localName == "sharpenSoften"))
																												{
																													// This is the only name tested positively. When it
																													// also fails, control falls through to the Visible
																													// check with effect still null, and the list is
																													// unchanged.
																													if (localName == "backgroundRemoval")
																													{
																														BackgroundRemoval backgroundRemoval = firstChild as BackgroundRemoval;
																														effect = effects.Add(EffectKind.BackgroundRemoval2);
																														// All attribute reading for background removal
																														// belongs to ReadBackgroundRemoval, which receives
																														// the new effect viewed as EdgeOffsets. The Add runs
																														// first, so the entry exists even if that reader
																														// sets nothing.
																														this.ReadBackgroundRemoval(backgroundRemoval, effect as EdgeOffsets);
																													}
																												}
																												else
																												{
																													SharpenSoften sharpenSoften = firstChild as SharpenSoften;
																													effect = effects.Add(EffectKind.SharpenSoften2);
																													AmountEffect amountEffect = effect as AmountEffect;
																													// Amount is optional in the markup. When it is
																													// absent, the added effect keeps the amount it was
																													// created with. When it is present, the stored value
																													// goes through ThousandthsToFraction before being
																													// assigned.
																													bool flag = !(sharpenSoften.Amount != null);
																													if (!flag)
																													{
																														amountEffect.Amount = ThousandthsToFraction(sharpenSoften.Amount.Value);
																													}
																												}
																											}
																											else
																											{
																												Saturation saturation = firstChild as Saturation;
																												effect = effects.Add(EffectKind.Saturation2);
																												GlassEffect glassEffect = effect as GlassEffect;
																												// Saturation follows the same add-then-copy pattern.
																												// SaturationAmount, if present, is converted through
																												// ThousandthsToFraction and written to Amount on the
																												// effect viewed as GlassEffect.
																												bool flag = !(saturation.SaturationAmount != null);
																												if (!flag)
																												{
																													glassEffect.Amount = ThousandthsToFraction(saturation.SaturationAmount.Value);
																												}
																											}
																										}
																										else
																										{
																											ColorTemperature colorTemperature = firstChild as ColorTemperature;
																											effect = effects.Add(EffectKind.ColorTemperature2);
																											CutoutEffect cutoutEffect = effect as CutoutEffect;
																											// A missing temperature attribute leaves the added
																											// effect as created.
																											bool flag = !(colorTemperature.ColorTemperatureValue != null);
																											if (!flag)
																											{
																												// Unlike the amount-style values, the colour
																												// temperature is copied as the raw attribute value,
																												// with no ThousandthsToFraction conversion.
																												cutoutEffect.Temperature = colorTemperature.ColorTemperatureValue.Value;
																											}
																										}
																									}
																									else
																									{
																										BrightnessContrast brightnessContrast = firstChild as BrightnessContrast;
																										effect = effects.Add(EffectKind.BrightnessContrast2);
																										ChalkEffect chalkEffect = effect as ChalkEffect;
																										// Brightness and contrast are independent optional
																										// attributes, each checked and converted separately.
																										// A child carrying only Bright sets Brightness and
																										// leaves Contrast as created.
																										bool flag = !(brightnessContrast.Bright != null);
																										if (!flag)
																										{
																											chalkEffect.Brightness = ThousandthsToFraction(brightnessContrast.Bright.Value);
																										}
																										// This test runs whether or not Bright was present,
																										// because neither check depends on the other.
																										bool flag2 = !(brightnessContrast.Contrast != null);
																										if (!flag2)
																										{
																											chalkEffect.Contrast = ThousandthsToFraction(brightnessContrast.Contrast.Value);
																										}
																									}
																								}
																								else
																								{
																									ArtisticWatercolorSponge watercolorSponge = firstChild as ArtisticWatercolorSponge;
																									// The kind is added before either attribute is
																									// inspected, so a sponge child with no attributes
																									// still yields an entry in effects.
																									effect = effects.Add(EffectKind.WatercolorSponge);
																									BrushSizeStrokeEffect brushSizeStrokeEffect = effect as BrushSizeStrokeEffect;
																									bool flag = !(watercolorSponge.BrushSize != null);
																									if (!flag)
																									{
																										brushSizeStrokeEffect.Transparency = watercolorSponge.BrushSize.Value;
																									}
																									// When present, the transparency is converted
																									// through ThousandthsToFraction and written through
																									// the TransparentEffect view of the effect. When
																									// absent, that property is not touched.
																									bool flag2 = !(watercolorSponge.Transparancy != null);
																									if (!flag2)
																									{
																										((TransparentEffect)brushSizeStrokeEffect).Transparency = ThousandthsToFraction(watercolorSponge.Transparancy.Value);
																									}
																								}
																							}
																							else
																							{
																								ArtisticTexturizer texturizer = firstChild as ArtisticTexturizer;
																								// Both texturizer attributes are optional, and each
																								// has its own null check.
																								effect = effects.Add(EffectKind.Texturizer);
																								ScalingGlassEffect scalingGlassEffect = effect as ScalingGlassEffect;
																								bool flag = !(texturizer.Scaling != null);
																								if (!flag)
																								{
																									scalingGlassEffect.Transparency = texturizer.Scaling.Value;
																								}
																								// This is the same transparency rule as the other
																								// artistic kinds: convert through
																								// ThousandthsToFraction only when the attribute
																								// exists.
																								bool flag2 = !(texturizer.Transparancy != null);
																								if (!flag2)
																								{
																									((TransparentEffect)scalingGlassEffect).Transparency = ThousandthsToFraction(texturizer.Transparancy.Value);
																								}
																							}
																						}
																						else
																						{
																							ArtisticPlasticWrap plasticWrap = firstChild as ArtisticPlasticWrap;
																							// Plastic wrap is added first, so its entry exists
																							// even when neither Smoothness nor the transparency
																							// attribute is set.
																							effect = effects.Add(EffectKind.PlasticWrap);
																							SmoothnessPaintEffect smoothnessPaintEffect = effect as SmoothnessPaintEffect;
																							bool flag = !(plasticWrap.Smoothness != null);
																							if (!flag)
																							{
																								smoothnessPaintEffect.Transparency = plasticWrap.Smoothness.Value;
																							}
																							// This check runs after the Smoothness step, so when
																							// both attributes are present this write is the last
																							// one to the property.
																							bool flag2 = !(plasticWrap.Transparancy != null);
																							if (!flag2)
																							{
																								((TransparentEffect)smoothnessPaintEffect).Transparency = ThousandthsToFraction(plasticWrap.Transparancy.Value);
																							}
																						}
																					}
																					else
																					{
																						ArtisticPhotocopy photocopy = firstChild as ArtisticPhotocopy;
																						// Photocopy reads two optional attributes, Detail
																						// and the transparency value, in that order.
																						effect = effects.Add(EffectKind.Photocopy);
																						DetailEffect detailEffect = effect as DetailEffect;
																						bool flag = !(photocopy.Detail != null);
																						if (!flag)
																						{
																							detailEffect.Transparency = photocopy.Detail.Value;
																						}
																						// A missing transparency attribute leaves the
																						// effect's transparency untouched by this line.
																						bool flag2 = !(photocopy.Transparancy != null);
																						if (!flag2)
																						{
																							((TransparentEffect)detailEffect).Transparency = ThousandthsToFraction(photocopy.Transparancy.Value);
																						}
																					}
																				}
																				else
																				{
																					ArtisticPencilSketch pencilSketch = firstChild as ArtisticPencilSketch;
																					// The pencil sketch entry is added before Pressure
																					// is read.
																					effect = effects.Add(EffectKind.PencilSketch);
																					PressureSketchEffect pressureSketchEffect = effect as PressureSketchEffect;
																					bool flag = !(pencilSketch.Pressure != null);
																					if (!flag)
																					{
																						pressureSketchEffect.Transparency = pencilSketch.Pressure.Value;
																					}
																					// Transparency conversion goes through
																					// ThousandthsToFraction, as in every artistic branch
																					// that reads it.
																					bool flag2 = !(pencilSketch.Transparancy != null);
																					if (!flag2)
																					{
																						((TransparentEffect)pressureSketchEffect).Transparency = ThousandthsToFraction(pencilSketch.Transparancy.Value);
																					}
																				}
																			}
																			else
																			{
																				ArtisticPencilGrayscale pencilGrayscale = firstChild as ArtisticPencilGrayscale;
																				// PencilGrayscale reads BrushSize first, then the
																				// transparency attribute.
																				effect = effects.Add(EffectKind.PencilGrayscale);
																				PencilSizeSketchEffect pencilSizeSketchEffect = effect as PencilSizeSketchEffect;
																				bool flag = !(pencilGrayscale.BrushSize != null);
																				if (!flag)
																				{
																					pencilSizeSketchEffect.Transparency = pencilGrayscale.BrushSize.Value;
																				}
																				// The order of the two checks decides which write to
																				// the property comes last when both attributes are
																				// present.
																				bool flag2 = !(pencilGrayscale.Transparancy != null);
																				if (!flag2)
																				{
																					((TransparentEffect)pencilSizeSketchEffect).Transparency = ThousandthsToFraction(pencilGrayscale.Transparancy.Value);
																				}
																			}
																		}
																		else
																		{
																			ArtisticPastelsSmooth pastelsSmooth = firstChild as ArtisticPastelsSmooth;
																			// Pastels smooth is added to the list before its
																			// attributes are read.
																			effect = effects.Add(EffectKind.PastelsSmooth);
																			ScalingTextureEffect scalingTextureEffect = effect as ScalingTextureEffect;
																			bool flag = !(pastelsSmooth.BrushSize != null);
																			if (!flag)
																			{
																				scalingTextureEffect.Transparency = pastelsSmooth.BrushSize.Value;
																			}
																			// When absent, the effect keeps the transparency it
																			// already has.
																			bool flag2 = !(pastelsSmooth.Transparancy != null);
																			if (!flag2)
																			{
																				((TransparentEffect)scalingTextureEffect).Transparency = ThousandthsToFraction(pastelsSmooth.Transparancy.Value);
																			}
																		}
																	}
																	else
																	{
																		ArtisticPaintStrokes paintStrokes = firstChild as ArtisticPaintStrokes;
																		// Paint strokes reads Intensity, then transparency,
																		// each guarded by its own null test.
																		effect = effects.Add(EffectKind.PaintStrokes);
																		SoftIntensityEffect softIntensityEffect = effect as SoftIntensityEffect;
																		bool flag = !(paintStrokes.Intensity != null);
																		if (!flag)
																		{
																			softIntensityEffect.Transparency = paintStrokes.Intensity.Value;
																		}
																		// The converted transparency is written through the
																		// TransparentEffect cast.
																		bool flag2 = !(paintStrokes.Transparancy != null);
																		if (!flag2)
																		{
																			((TransparentEffect)softIntensityEffect).Transparency = ThousandthsToFraction(paintStrokes.Transparancy.Value);
																		}
																	}
																}
																else
																{
																	ArtisticPaintBrush paintBrush = firstChild as ArtisticPaintBrush;
																	// Paint brush follows the shared artistic pattern of
																	// add, then up to two optional attribute copies.
																	effect = effects.Add(EffectKind.PaintBrush);
																	BrushSizeEffect brushSizeEffect = effect as BrushSizeEffect;
																	bool flag = !(paintBrush.BrushSize != null);
																	if (!flag)
																	{
																		brushSizeEffect.Transparency = paintBrush.BrushSize.Value;
																	}
																	// The transparency value is converted through
																	// ThousandthsToFraction only when the attribute is
																	// present.
																	bool flag2 = !(paintBrush.Transparancy != null);
																	if (!flag2)
																	{
																		((TransparentEffect)brushSizeEffect).Transparency = ThousandthsToFraction(paintBrush.Transparancy.Value);
																	}
																}
															}
															else
															{
																ArtisticMosaicBubbles mosaicBubbles = firstChild as ArtisticMosaicBubbles;
																// The MosaicBubbles kind is added before Pressure or
																// transparency is read.
																effect = effects.Add(EffectKind.MosaicBubbles);
																BrushPressureEffect brushPressureEffect = effect as BrushPressureEffect;
																bool flag = !(mosaicBubbles.Pressure != null);
																if (!flag)
																{
																	brushPressureEffect.Transparency = mosaicBubbles.Pressure.Value;
																}
																// This is the transparency step for mosaic bubbles,
																// skipped when the attribute is missing.
																bool flag2 = !(mosaicBubbles.Transparancy != null);
																if (!flag2)
																{
																	((TransparentEffect)brushPressureEffect).Transparency = ThousandthsToFraction(mosaicBubbles.Transparancy.Value);
																}
															}
														}
														else
														{
															ArtisticMarker marker = firstChild as ArtisticMarker;
															// The marker maps to the Marker2 kind, and Size is
															// the first attribute read.
															effect = effects.Add(EffectKind.Marker2);
															SizeEffect sizeEffect = effect as SizeEffect;
															bool flag = !(marker.Size != null);
															if (!flag)
															{
																sizeEffect.Transparency = marker.Size.Value;
															}
															// This step runs after the Size step, so it is the
															// final write to the property when both attributes
															// exist.
															bool flag2 = !(marker.Transparancy != null);
															if (!flag2)
															{
																((TransparentEffect)sizeEffect).Transparency = ThousandthsToFraction(marker.Transparancy.Value);
															}
														}
													}
													else
													{
														ArtisticLineDrawing lineDrawing = firstChild as ArtisticLineDrawing;
														// Line drawing reads PencilSize, then transparency.
														effect = effects.Add(EffectKind.LineDrawing);
														PencilSizeEffect pencilSizeEffect = effect as PencilSizeEffect;
														bool flag = !(lineDrawing.PencilSize != null);
														if (!flag)
														{
															pencilSizeEffect.Transparency = lineDrawing.PencilSize.Value;
														}
														// The converted transparency goes through the
														// TransparentEffect view, as in the sibling
														// branches.
														bool flag2 = !(lineDrawing.Transparancy != null);
														if (!flag2)
														{
															((TransparentEffect)pencilSizeEffect).Transparency = ThousandthsToFraction(lineDrawing.Transparancy.Value);
														}
													}
												}
												else
												{
													ArtisticLightScreen lightScreen = firstChild as ArtisticLightScreen;
													// Light screen reads GridSize, then transparency.
													effect = effects.Add(EffectKind.LightScreen);
													GridEffect gridEffect = effect as GridEffect;
													bool flag = !(lightScreen.GridSize != null);
													if (!flag)
													{
														gridEffect.Transparency = lightScreen.GridSize.Value;
													}
													// A missing transparency attribute skips this
													// assignment entirely.
													bool flag2 = !(lightScreen.Transparancy != null);
													if (!flag2)
													{
														((TransparentEffect)gridEffect).Transparency = ThousandthsToFraction(lightScreen.Transparancy.Value);
													}
												}
											}
											else
											{
												ArtisticGlowEdges glowEdges = firstChild as ArtisticGlowEdges;
												// Glow edges reads Smoothness, then transparency.
												effect = effects.Add(EffectKind.GlowEdges);
												SmoothnessEffect smoothnessEffect = effect as SmoothnessEffect;
												bool flag = !(glowEdges.Smoothness != null);
												if (!flag)
												{
													smoothnessEffect.Transparency = glowEdges.Smoothness.Value;
												}
												// Transparency is converted through
												// ThousandthsToFraction before assignment.
												bool flag2 = !(glowEdges.Transparancy != null);
												if (!flag2)
												{
													((TransparentEffect)smoothnessEffect).Transparency = ThousandthsToFraction(glowEdges.Transparancy.Value);
												}
											}
										}
										else
										{
											ArtisticGlowDiffused glowDiffused = firstChild as ArtisticGlowDiffused;
											// Glow diffused reads Intensity, then transparency.
											effect = effects.Add(EffectKind.GlowDiffused);
											IntensityEffect intensityEffect = effect as IntensityEffect;
											bool flag = !(glowDiffused.Intensity != null);
											if (!flag)
											{
												intensityEffect.Transparency = glowDiffused.Intensity.Value;
											}
											// A missing transparency attribute leaves the property
											// as it was.
											bool flag2 = !(glowDiffused.Transparancy != null);
											if (!flag2)
											{
												((TransparentEffect)intensityEffect).Transparency = ThousandthsToFraction(glowDiffused.Transparancy.Value);
											}
										}
									}
									else
									{
										ArtisticGlass glass = firstChild as ArtisticGlass;
										// Glass reads Scaling, then transparency.
										effect = effects.Add(EffectKind.Glass);
										ScalingEffect scalingEffect = effect as ScalingEffect;
										bool flag = !(glass.Scaling != null);
										if (!flag)
										{
											scalingEffect.Transparency = glass.Scaling.Value;
										}
										// The transparency rule here is shared with every other
										// artistic branch.
										bool flag2 = !(glass.Transparancy != null);
										if (!flag2)
										{
											((TransparentEffect)scalingEffect).Transparency = ThousandthsToFraction(glass.Transparancy.Value);
										}
									}
								}
								else
								{
									ArtisticFilmGrain filmGrain = firstChild as ArtisticFilmGrain;
									// Film grain reads GrainSize, then transparency.
									effect = effects.Add(EffectKind.FilmGrain);
									GrainEffect grainEffect = effect as GrainEffect;
									bool flag = !(filmGrain.GrainSize != null);
									if (!flag)
									{
										grainEffect.Transparency = filmGrain.GrainSize.Value;
									}
									// This step is skipped when the transparency attribute is
									// absent.
									bool flag2 = !(filmGrain.Transparancy != null);
									if (!flag2)
									{
										((TransparentEffect)grainEffect).Transparency = ThousandthsToFraction(filmGrain.Transparancy.Value);
									}
								}
							}
							else
							{
								ArtisticCutout cutout = firstChild as ArtisticCutout;
								// Cutout reads NumberOfShades, then transparency.
								effect = effects.Add(EffectKind.Cutout);
								ShadeCountEffect shadeCountEffect = effect as ShadeCountEffect;
								bool flag = !(cutout.NumberOfShades != null);
								if (!flag)
								{
									shadeCountEffect.Transparency = cutout.NumberOfShades.Value;
								}
								// Transparency passes through ThousandthsToFraction before it is
								// written.
								bool flag2 = !(cutout.Transparancy != null);
								if (!flag2)
								{
									((TransparentEffect)shadeCountEffect).Transparency = ThousandthsToFraction(cutout.Transparancy.Value);
								}
							}
						}
						else
						{
							ArtisticCrisscrossEtching crisscrossEtching = firstChild as ArtisticCrisscrossEtching;
							// Crisscross etching reads Pressure, then transparency.
							effect = effects.Add(EffectKind.CrisscrossEtching);
							PressureEffect pressureEffect = effect as PressureEffect;
							bool flag = !(crisscrossEtching.Pressure != null);
							if (!flag)
							{
								pressureEffect.Transparency = crisscrossEtching.Pressure.Value;
							}
							// This is the optional transparency step for crisscross etching.
							bool flag2 = !(crisscrossEtching.Transparancy != null);
							if (!flag2)
							{
								((TransparentEffect)pressureEffect).Transparency = ThousandthsToFraction(crisscrossEtching.Transparancy.Value);
							}
						}
					}
					else
					{
						ArtisticChalkSketch chalkSketch = firstChild as ArtisticChalkSketch;
						// Chalk sketch is added to the list before its attributes are read.
						effect = effects.Add(EffectKind.ChalkSketch);
						StepPressureEffect stepPressureEffect = effect as StepPressureEffect;
						bool flag = !(chalkSketch.Pressure != null);
						if (!flag)
						{
							stepPressureEffect.Transparency = chalkSketch.Pressure.Value;
						}
						// When present, the transparency is converted and written through the
						// TransparentEffect view.
						bool flag2 = !(chalkSketch.Transparancy != null);
						if (!flag2)
						{
							((TransparentEffect)stepPressureEffect).Transparency = ThousandthsToFraction(chalkSketch.Transparancy.Value);
						}
					}
				}
				else
				{
					ArtisticCement cement = firstChild as ArtisticCement;
					// Cement reads CrackSpacing, then transparency.
					effect = effects.Add(EffectKind.Cement);
					CrackEffect crackEffect = effect as CrackEffect;
					bool flag = !(cement.CrackSpacing != null);
					if (!flag)
					{
						crackEffect.Transparency = cement.CrackSpacing.Value;
					}
					// This is the optional transparency step for cement. It is the last artistic
					// branch checked after blur.
					bool flag2 = !(cement.Transparancy != null);
					if (!flag2)
					{
						((TransparentEffect)crackEffect).Transparency = ThousandthsToFraction(cement.Transparancy.Value);
					}
				}
			}
			else
			{
				ArtisticBlur blur = firstChild as ArtisticBlur;
				// Blur is the first name tested and the only artistic kind here with one attribute
				// and no transparency step.
				effect = effects.Add(EffectKind.Blur2);
				BlurEffect blurEffect = effect as BlurEffect;
				bool flag = !(blur.Radius != null);
				if (!flag)
				{
					// The radius is copied unconverted, unlike the transparency values of the
					// other artistic kinds.
					blurEffect.Radius = blur.Radius.Value;
				}
			}
			// Visible lives on the wrapper imageEffect rather than the child, so it is read once
			// here for every kind. Both conditions are needed, because effect is null for unknown
			// names and Visible is optional.
			bool flag3 = effect != null && imageEffect.Visible != null;
			if (flag3)
			{
				// For example, a wrapper with Visible set to false around artisticBlur adds a
				// Blur2 effect and then marks it not visible. Without the attribute, the effect's
				// visibility stays as Add created it.
				effect.Visible = imageEffect.Visible.Value;
			}
		}
	}
}
