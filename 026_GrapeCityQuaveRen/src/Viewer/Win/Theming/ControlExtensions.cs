/*
 * Maps WinForms components to lists of ColorableElement objects so a theme can colour them by
 * ControlType and ElementType. The public entry dispatches on the runtime type and hands off to a
 * builder for that kind of control or tool strip item. Containers such as ToolStrip and drop-down
 * buttons recurse through their items, and hosted controls go back to the entry. Many builders
 * also change the control's style or attach Paint, DrawItem or EnabledChanged handlers. Those
 * handlers read colours that the returned ApplyColor delegates store later, so the control is only
 * fully themed after the caller applies colours to the returned elements.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win.Theming
{
    using Color = System.Drawing.Color;
    /// <summary>
    /// Each builder returns elements whose ApplyColor closures capture the control or a local
    /// variable. Calling ApplyColor either sets a control property at once or updates state that a
    /// paint handler reads on its next redraw.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// A null source gives an empty sequence. A source that implements IColorableControl
        /// supplies its own elements and skips the type switch below. Any other Control or
        /// ToolStripItem that no case matches throws NotImplementedException, so adding a new
        /// control type to a themed form means adding a case here.
        /// </summary>
        public static IEnumerable<ColorableElement> GetComponentElements<TComponent>(this TComponent source)
            where TComponent : Component
        {
            if (source == null)
                return Enumerable.Empty<ColorableElement>();

            // This check runs before the disposed check, so an IColorableControl is asked for its
            // elements even when it has been disposed.
            if (source is IColorableControl colorableControl)
                return colorableControl.GetElements();

            switch (source)
            {
                // Disposed controls are filtered out before type dispatch, so no builder touches
                // or subscribes to a dead control.
                case Control control
                    when control.IsDisposed:
                    return Enumerable.Empty<ColorableElement>();
                // Cases are tested in order. CheckBox and RadioButton are not Button subclasses,
                // so they do not fall into the Button branch. A TextBox subclass such as
                // ColorableTextBox still reaches GetTextBoxElements.
                case Control control when control is Button:
                    return GetButtonElements(control as Button);
                case Control control when control is CheckBox:
                    return GetCheckBoxElements(control as CheckBox);
                case Control control when control is ComboBox:
                    return GetComboBoxElements(control as ComboBox);
                case Control control when control is DateTimePicker: 
                    return GetDateTimePickerElements(control as DateTimePicker);
                case Control control when control is GroupBox:
                    return GetGroupBoxElements(control as GroupBox);
                case Control control when control is Label:
                    return GetLabelElements(control as Label);
                case Control control when control is RadioButton:
                    return GetRadioButtonElements(control as RadioButton);
                case Control control when control is TextBox:
                    return GetTextBoxElements(control as TextBox);
                // ToolStrip and ToolStripContainer both derive from ScrollableControl, so these
                // cases must stay above the ScrollableControl case or they would be themed as
                // plain panels.
                case Control control when control is ToolStrip:
                    return GetToolStripElements(control as ToolStrip);
                case Control control when control is ToolStripContainer:
                    return GetToolStripContainerElements(control as ToolStripContainer);
                case Control control when control is Splitter:
                    return GetSplitterElements(control as Splitter);
                case Control control when control is ListBox:
                    return GetListBoxElements(control as ListBox);
                case Control control when control is TreeView:
                    return GetTreeViewElements(control as TreeView);
                // Panel is itself a ScrollableControl. Both cases end in the same builder, and the
                // Panel case matches first.
                case Control control when control is Panel:
                    return GetPanelElements(control as Panel);
                case Control control when control is ScrollableControl:
                    return GetPanelElements(control as ScrollableControl);
                // Reached by any Control that matches no case above, for example a control type
                // nobody has added yet.
                case Control control:
                    throw new NotImplementedException();
                // C# overload resolution prefers the non-generic ToolStripItem overload over this
                // generic method, so items go to the item switch rather than back into this one.
                case ToolStripItem item: 
                    return GetComponentElements(item);
                // Components that are neither controls nor tool strip items are not supported.
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Dispatches tool strip items. Buttons, menu items and separators give no elements, which
        /// leaves their colouring to the strip's renderer. ToolStripComboBox and ToolStripTextBox
        /// derive from ToolStripControlHost, so their cases must come before the
        /// ToolStripControlHost case to avoid the generic hosted-control path.
        /// </summary>
        private static IEnumerable<ColorableElement> GetComponentElements(this ToolStripItem source)
        {
            // Disposed items yield nothing, the same as disposed controls in the public entry.
            if (source.IsDisposed)
                return Enumerable.Empty<ColorableElement>();

            switch (source)
            {
                case ToolStripButton _:
                    return Enumerable.Empty<ColorableElement>();
                case ToolStripComboBox comboBox:
                    return GetToolStripComboBoxElements(comboBox);
                case ToolStripDropDownButton dropDownButton:
                    return GetToolStripDropDownButtonElements(dropDownButton);
                case ToolStripMenuItem _:
                    return Enumerable.Empty<ColorableElement>();
                case ToolStripSeparator _:
                    return Enumerable.Empty<ColorableElement>();
                case ToolStripTextBox toolStripTextBox:
                    return GetToolStripTextBoxElements(toolStripTextBox);
                // Any other hosted control is themed by its inner Control through the public
                // entry.
                case ToolStripControlHost toolStripControlHost:
                    return GetToolStripControlHostElements(toolStripControlHost);
                // Item types not listed here, such as labels or progress bars, throw.
                default:
                    throw new NotImplementedException();
            }

        }

        /// <summary>
        /// Gives background, text and border elements, all tagged Button or ButtonDisabled
        /// according to the current Enabled state.
        /// </summary>
        private static IEnumerable<ColorableElement> GetButtonElements(Button button)
        {
            // WinForms only honours FlatAppearance.BorderColor when FlatStyle is Flat, so without
            // this the border element would have no visible effect.
            button.FlatStyle = FlatStyle.Flat;

            // Shared with SubscribeEnabledChanged, so the enabled-to-type mapping is defined once
            // and reused when Enabled flips.
            Func<bool, ControlType> getControlType = 
                enabled => enabled ? ControlType.Button : ControlType.ButtonDisabled;

            var elements = new []
            {
                new ColorableElement
                {
                    ControlType = getControlType(button.Enabled),
                    ElementType = ElementType.Background,
                    ApplyColor = color => button.BackColor = color,
                },
                new ColorableElement
                {
                    ControlType = getControlType(button.Enabled),
                    ElementType = ElementType.Text,
                    ApplyColor = color => button.ForeColor = color,
                },
                new ColorableElement
                {
                    ControlType = getControlType(button.Enabled),
                    ElementType = ElementType.Border,
                    ApplyColor = color => button.FlatAppearance.BorderColor = color,
                }
            };

            // After subscription, toggling Enabled re-tags all three elements, for example Button
            // becomes ButtonDisabled, and reapplies their colours.
            SubscribeEnabledChanged(button, elements, getControlType);
            return elements;
        }

        /// <summary>
        /// The plain TextBox border is removed. Only the ColorableTextBox subclass brings back a
        /// border whose colour the theme controls.
        /// </summary>
        private static IEnumerable<ColorableElement> GetTextBoxElements(TextBox textbox)
        {
            textbox.BorderStyle = BorderStyle.None;

            Func<bool, ControlType> getControlType =
                enabled => enabled ? ControlType.TextBox : ControlType.TextBoxDisabled;

            // A List rather than an array, because a border element may be appended below.
            var elements = new List<ColorableElement>
            {
                new ColorableElement
                {
                    ControlType = getControlType(textbox.Enabled),
                    ElementType = ElementType.Background,
                    ApplyColor = color => textbox.BackColor = color,
                },
                new ColorableElement

                {
                    ControlType = getControlType(textbox.Enabled),
                    ElementType = ElementType.Text,
                    ApplyColor = color => textbox.ForeColor = color,
                },
            };

            // For a ColorableTextBox, the FixedSingle style set here replaces the None set above.
            // The custom renderer flag is turned on, and a border element is added with the same
            // enabled-dependent ControlType.
            if (textbox is ColorableTextBox colorableTextBox)
            {
                colorableTextBox.BorderStyle = BorderStyle.FixedSingle;
                colorableTextBox.UseCustomRenderer = true;

                elements.Add(
                    new ColorableElement
                    {
                        ControlType = getControlType(textbox.Enabled),
                        ElementType = ElementType.Border,
                        ApplyColor = color => colorableTextBox.BorderColor = color
                    });
            }
            // The border element is already in the list by now, so it is re-tagged on Enabled
            // changes along with background and text.
            SubscribeEnabledChanged(textbox, elements, getControlType);
            return elements;
        }

        /// <summary>
        /// Only the text colour is themed. The check box keeps its own background.
        /// </summary>
        private static IEnumerable<ColorableElement> GetCheckBoxElements(CheckBox checkbox)
        {
            Func<bool, ControlType> getControlType =
                enabled => enabled ? ControlType.CheckBox : ControlType.CheckBoxDisabled;

            var elements = new[]
            {
                new ColorableElement
                {
                    ControlType = getControlType(checkbox.Enabled),
                    ElementType = ElementType.Text,
                    ApplyColor = color => checkbox.ForeColor = color,
                },
            };

            SubscribeEnabledChanged(checkbox, elements, getControlType);
            return elements;
        }

        /// <summary>
        /// A splitter has no enabled variant and gets a single PanelSeparator background element,
        /// with no event subscription.
        /// </summary>
        private static IEnumerable<ColorableElement> GetSplitterElements(Splitter splitter)
        {
            return new []
            {
                new ColorableElement
                {
                    ControlType = ControlType.PanelSeparator,
                    ElementType = ElementType.Background,
                    ApplyColor = color => splitter.BackColor = color,
                },
            };
        }

        /// <summary>
        /// Switches the list box to owner drawing. Item colours live in local variables that the
        /// DrawItem closure and the returned ApplyColor delegates share. ApplyColor for ListBoxItem
        /// or ListBoxItemChecked writes those locals, and the next DrawItem paints with the new
        /// values.
        /// </summary>
        private static IEnumerable<ColorableElement> GetListBoxElements(ListBox listBox)
        {
            // The starting values make items match the list box. The item border equals the back
            // colour, so it is invisible, and selected items look the same as unselected ones
            // until the theme sets the checked colours.
            var itemBackColor = listBox.BackColor;
            var itemForeColor = listBox.ForeColor;
            var itemBorderColor = listBox.BackColor;
            var checkedItemBackColor = itemBackColor;
            var checkedItemForeColor = itemForeColor;
            var checkedItemBorderColor = itemBorderColor;

            // OwnerDrawFixed sends every item through DrawItem below, so all item colours come
            // from the captured locals rather than from system selection colours.
            listBox.BorderStyle = BorderStyle.None;
            listBox.DrawMode = DrawMode.OwnerDrawFixed;
            listBox.DrawItem += (sender, e) =>
            {
                // DrawItem can be raised with Index -1, for example when the list is empty.
                // Indexing Items with it would throw.
                if (e.Index < 0)
                    return;

                Brush backColor;
                Brush foreColor;
                Color borderColor;
                // The Selected flag chooses between the checked and the normal colour sets.
                if (e.State.HasFlag(DrawItemState.Selected))
                {
                    backColor = new SolidBrush(checkedItemBackColor);
                    foreColor = new SolidBrush(checkedItemForeColor);
                    borderColor = checkedItemBorderColor;
                }
                else
                {
                    backColor = new SolidBrush(itemBackColor);
                    foreColor = new SolidBrush(itemForeColor);
                    borderColor = itemBorderColor;
                }
                // Painting order is fill, then text, then border, so the border is drawn on top of
                // the fill.
                e.Graphics.FillRectangle(backColor, e.Bounds);

                // The item text is centred vertically and kept on one line within the item bounds.
                e.Graphics.DrawString(
                    listBox.Items[e.Index].ToString(), 
                    listBox.Font, 
                    foreColor, 
                    e.Bounds, 
                    new StringFormat 
                    {
                        LineAlignment = StringAlignment.Center, 
                        FormatFlags = StringFormatFlags.NoWrap
                    });
                
                ControlPaint.DrawBorder(
                    e.Graphics, 
                    e.Bounds, 
                    borderColor, 
                    ButtonBorderStyle.Solid);

                // The two brushes are created on every draw and disposed here once painting ends.
                backColor.Dispose();
                foreColor.Dispose();
                // Draws the focus rectangle on top of the custom painting.
                e.DrawFocusRectangle();
            };

            // The first two elements set the list box's own BackColor and ForeColor. The other six
            // only change the captured locals that drive item painting.
            return new[]
            {
                new ColorableElement
                {
                    ControlType = ControlType.ListBox,
                    ElementType = ElementType.Background,
                    ApplyColor = color => listBox.BackColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.ListBox,
                    ElementType = ElementType.Text,
                    ApplyColor = color => listBox.ForeColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.ListBoxItem,
                    ElementType = ElementType.Background,
                    ApplyColor = color => itemBackColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.ListBoxItem,
                    ElementType = ElementType.Text,
                    ApplyColor = color => itemForeColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.ListBoxItem,
                    ElementType = ElementType.Border,
                    ApplyColor = color => itemBorderColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.ListBoxItemChecked,
                    ElementType = ElementType.Background,
                    ApplyColor = color => checkedItemBackColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.ListBoxItemChecked,
                    ElementType = ElementType.Text,
                    ApplyColor = color => checkedItemForeColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.ListBoxItemChecked,
                    ElementType = ElementType.Border,
                    ApplyColor = color => checkedItemBorderColor = color,
                },
            };
        }

        /// <summary>
        /// The native border is removed. Only background and text are themed.
        /// </summary>
        private static IEnumerable<ColorableElement> GetTreeViewElements(TreeView treeView)
        {
            treeView.BorderStyle = BorderStyle.None;

            return new []
            {
                new ColorableElement
                {
                    ControlType = ControlType.TreeView,
                    ElementType = ElementType.Background,
                    ApplyColor = color => treeView.BackColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.TreeView,
                    ElementType = ElementType.Text,
                    ApplyColor = color => treeView.ForeColor = color,
                },
            };
        }

        /// <summary>
        /// The Panel and ScrollableControl cases build the same pair of Panel elements. Any other
        /// control throws ArgumentOutOfRangeException. The public entry only calls this with a
        /// Panel or a ScrollableControl.
        /// </summary>
        private static IEnumerable<ColorableElement> GetPanelElements(Control control)
        {
            switch (control)
            {
                case Panel _:
                case ScrollableControl _:
                    return new[]
                    {
                        new ColorableElement
                        {
                            ControlType = ControlType.Panel,
                            ElementType = ElementType.Background,
                            ApplyColor = color => control.BackColor = color,
                        },
                        new ColorableElement
                        {
                            ControlType = ControlType.Panel,
                            ElementType = ElementType.Text,
                            ApplyColor = color => control.ForeColor = color,
                        },
                    };
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }

        /// <summary>
        /// Replaces the group box's painting with a handler that reads its current BackColor and
        /// ForeColor and a captured border colour. The border colour starts at the system
        /// ActiveBorder colour until the Border element's ApplyColor replaces it.
        /// </summary>
        private static IEnumerable<ColorableElement> GetGroupBoxElements(GroupBox groupBox)
        {
            var borderColor = SystemColors.ActiveBorder;
            // The handler is added after the default painting, and Clear then wipes everything the
            // default painting drew.
            groupBox.Paint += (sender, args) =>
            {
                var box = (GroupBox) sender;
                // Clears the whole surface with the back colour and draws the caption at the
                // top-left corner (0,0).
                args.Graphics.Clear(groupBox.BackColor);
                args.Graphics.DrawString(
                    box.Text, box.Font,
                    new SolidBrush(groupBox.ForeColor),
                    0,
                    0);
                // The border runs around the full client rectangle rather than under the caption,
                // using the captured borderColor that ApplyColor updates.
                ControlPaint.DrawBorder(
                    args.Graphics,
                    box.ClientRectangle,
                    borderColor,
                    ButtonBorderStyle.Solid
                );
            };

            return new[]
            {
                new ColorableElement
                {
                    ControlType = ControlType.GroupBox,
                    ElementType = ElementType.Background,
                    ApplyColor = color => groupBox.BackColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.GroupBox,
                    ElementType = ElementType.Text,
                    ApplyColor = color => groupBox.ForeColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.GroupBox,
                    ElementType = ElementType.Border,
                    ApplyColor = color => borderColor = color,
                },
            };
        }

        /// <summary>
        /// The strip is switched to the shared ColorableToolStrip renderer, and the elements of
        /// every item are flattened into one sequence. SelectMany is deferred, so the per-item
        /// builders run only when the result is enumerated.
        /// </summary>
        private static IEnumerable<ColorableElement> GetToolStripElements(ToolStrip toolStrip)
        {
            toolStrip.Renderer = ColorableToolStrip.Instance;

            // The method group resolves to the ToolStripItem overload, so each item goes through
            // the item switch. Drop-down buttons recurse further into their own items.
            return toolStrip.Items.OfType<ToolStripItem>()
                .SelectMany(GetComponentElements);
        }

        /// <summary>
        /// The shared renderer is set on the four edge panels and the content panel. Only the
        /// container's BackColor is exposed as a ToolStripPanel background element.
        /// </summary>
        private static IEnumerable<ColorableElement> GetToolStripContainerElements(
            ToolStripContainer tsContainer)
        {
            tsContainer.TopToolStripPanel.Renderer = ColorableToolStrip.Instance;
            tsContainer.LeftToolStripPanel.Renderer = ColorableToolStrip.Instance;
            tsContainer.RightToolStripPanel.Renderer = ColorableToolStrip.Instance;
            tsContainer.BottomToolStripPanel.Renderer = ColorableToolStrip.Instance;
            tsContainer.ContentPanel.Renderer = ColorableToolStrip.Instance;

            // Every row in the top panel belongs to that same panel, so each iteration sets the
            // same Renderer that was set just above.
            tsContainer.TopToolStripPanel.Rows.ForEach(r => r.ToolStripPanel.Renderer = ColorableToolStrip.Instance);

            return new[]
            {
                new ColorableElement
                {
                    ControlType = ControlType.ToolStripPanel,
                    ElementType = ElementType.Background,
                    ApplyColor = color => tsContainer.BackColor = color,
                }
            };
        }

        /// <summary>
        /// Labels are themed with the ActiveCaption colours for both background and text. There is
        /// no enabled variant.
        /// </summary>
        private static IEnumerable<ColorableElement> GetLabelElements(Label label)
        {
            return new[]
            {
                new ColorableElement
                {
                    ControlType = ControlType.ActiveCaption,
                    ElementType = ElementType.Background,
                    ApplyColor = color => label.BackColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.ActiveCaption,
                    ElementType = ElementType.Text,
                    ApplyColor = color => label.ForeColor = color,
                }
            };
        }

        /// <summary>
        /// Background and text, plus a border for ColorableComboBox, are tagged ComboBox or
        /// ComboBoxDisabled and re-tagged on Enabled changes. For a ColorableComboBox, item and
        /// hover colours for the drop-down are added. For a ColorableToolStripComboBox, arrow,
        /// glyph and state-specific border colours are added as well. Those extra popup elements
        /// keep fixed ControlTypes.
        /// </summary>
        private static IEnumerable<ColorableElement> GetComboBoxElements(ComboBox comboBox)
        {
            Func<bool, ControlType> getControlType =
                enabled => enabled ? ControlType.ComboBox : ControlType.ComboBoxDisabled;

            var elements = new List<ColorableElement>
            {
                new ColorableElement
                {
                    ControlType = getControlType(comboBox.Enabled),
                    ElementType = ElementType.Background,
                    ApplyColor = color => comboBox.BackColor = color,
                },
                new ColorableElement
                {
                    ControlType = getControlType(comboBox.Enabled),
                    ElementType = ElementType.Text,
                    ApplyColor = color => comboBox.ForeColor = color,
                }
            };

            // Stays null for a plain ComboBox, in which case only the two base elements are
            // returned.
            List<ColorableElement> popupElements = null;
            if (comboBox is ColorableComboBox colorableComboBox)
            {
                // The border element goes into the base list, so unlike the popup elements it
                // follows the Enabled state.
                elements.Add(
                    new ColorableElement
                    {
                        ControlType = getControlType(comboBox.Enabled),
                        ElementType = ElementType.Border,
                        ApplyColor = color => colorableComboBox.BorderColor = color
                    });

                popupElements = new List<ColorableElement>
                {
                    new ColorableElement
                    {
                        ControlType = ControlType.ComboBoxItem,
                        ElementType = ElementType.Background,
                        ApplyColor = color => colorableComboBox.ItemBackColor = color
                    },
                    new ColorableElement
                    {
                        ControlType = ControlType.ComboBoxItem,
                        ElementType = ElementType.Text,
                        ApplyColor = color => colorableComboBox.ItemForeColor = color
                    },
                    new ColorableElement
                    {
                        ControlType = ControlType.ComboBoxItem,
                        ElementType = ElementType.Border,
                        ApplyColor = color => colorableComboBox.ItemBorderColor = color
                    },
                    new ColorableElement
                    {
                        ControlType = ControlType.ComboBoxItemHover,
                        ElementType = ElementType.Background,
                        ApplyColor = color => colorableComboBox.HoverItemBackColor = color
                    },
                    new ColorableElement
                    {
                        ControlType = ControlType.ComboBoxItemHover,
                        ElementType = ElementType.Text,
                        ApplyColor = color => colorableComboBox.HoverItemForeColor = color
                    },
                    new ColorableElement
                    {
                        ControlType = ControlType.ComboBoxItemHover,
                        ElementType = ElementType.Border,
                        ApplyColor = color => colorableComboBox.HoverItemBorderColor = color
                    },
                };


                // A ColorableToolStripComboBox already handles disabled, hover and checked states
                // through separate properties. Its elements therefore use fixed ControlTypes such
                // as ToolStripComboBoxArrowDisabled instead of being re-tagged.
                if (colorableComboBox is ColorableToolStripComboBox colorableToolStripComboBox)
                {
                    popupElements.AddRange(new []
                    {
                        new ColorableElement
                        {
                            ControlType = ControlType.ToolStripComboBoxDisabled,
                            ElementType = ElementType.Border,
                            ApplyColor = color => colorableToolStripComboBox.DisabledBorderColor = color
                        },
                        new ColorableElement
                        {
                            ControlType = ControlType.ToolStripComboBoxHover,
                            ElementType = ElementType.Border,
                            ApplyColor = color => colorableToolStripComboBox.HoverBorderColor = color
                        },
                        new ColorableElement
                        {
                            ControlType = ControlType.ToolStripComboBoxChecked,
                            ElementType = ElementType.Border,
                            ApplyColor = color => colorableToolStripComboBox.CheckedBorderColor = color
                        },
                        new ColorableElement
                        {
                            ControlType = ControlType.ToolStripComboBoxArrow,
                            ElementType = ElementType.Background,
                            ApplyColor = color => colorableToolStripComboBox.ArrowBackColor = color
                        },
                        new ColorableElement
                        {
                            ControlType = ControlType.ToolStripComboBoxArrow,
                            ElementType = ElementType.Text,
                            ApplyColor = color => colorableToolStripComboBox.GlyphColor = color
                        },
                        new ColorableElement
                        {
                            ControlType = ControlType.ToolStripComboBoxArrowHover,
                            ElementType = ElementType.Background,
                            ApplyColor = color => colorableToolStripComboBox.HoverArrowBackColor = color
                        },
                        new ColorableElement
                        {
                            ControlType = ControlType.ToolStripComboBoxArrowHover,
                            ElementType = ElementType.Text,
                            ApplyColor = color => colorableToolStripComboBox.HoverGlyphColor = color
                        },
                        new ColorableElement
                        {
                            ControlType = ControlType.ToolStripComboBoxArrowChecked,
                            ElementType = ElementType.Background,
                            ApplyColor = color => colorableToolStripComboBox.CheckedArrowBackColor = color
                        },
                        new ColorableElement
                        {
                            ControlType = ControlType.ToolStripComboBoxArrowChecked,
                            ElementType = ElementType.Text,
                            ApplyColor = color => colorableToolStripComboBox.CheckedGlyphColor = color
                        },
                        new ColorableElement
                        {
                            ControlType = ControlType.ToolStripComboBoxArrowDisabled,
                            ElementType = ElementType.Background,
                            ApplyColor = color => colorableToolStripComboBox.ArrowBackDisabledColor = color
                        },
                        new ColorableElement
                        {
                            ControlType = ControlType.ToolStripComboBoxArrowDisabled,
                            ElementType = ElementType.Text,
                            ApplyColor = color => colorableToolStripComboBox.GlyphDisabledColor = color
                        },
                        new ColorableElement
                        {
                            ControlType = ControlType.ToolStripComboBoxArrowHoverDisabled,
                            ElementType = ElementType.Background,
                            ApplyColor = color => colorableToolStripComboBox.HoverArrowBackDisabledColor = color
                        },
                        new ColorableElement
                        {
                            ControlType = ControlType.ToolStripComboBoxArrowHoverDisabled,
                            ElementType = ElementType.Text,
                            ApplyColor = color => colorableToolStripComboBox.HoverGlyphDisabledColor = color
                        },
                    });
                }
            }

            // Only the base list is subscribed. Popup elements keep their fixed ControlTypes when
            // Enabled changes.
            SubscribeEnabledChanged(comboBox, elements, getControlType);
            // The popup list is copied with ToArray before being appended to the base list.
            return popupElements == null ? elements : elements.Concat(popupElements.ToArray());
        }

        /// <summary>
        /// Only text is themed. ControlType switches between RadioButton and RadioButtonDisabled.
        /// </summary>
        private static IEnumerable<ColorableElement> GetRadioButtonElements(RadioButton radioButton)
        {
            Func<bool, ControlType> getControlType =
                enabled => enabled ? ControlType.RadioButton : ControlType.RadioButtonDisabled;

            var elements = new List<ColorableElement>
            {
                new ColorableElement
                {
                    ControlType = getControlType(radioButton.Enabled),
                    ElementType = ElementType.Text,
                    ApplyColor = color => radioButton.ForeColor = color,
                },
            };

            SubscribeEnabledChanged(radioButton, elements, getControlType);
            return elements;
        }

        /// <summary>
        /// There is no Enabled subscription here, so every element keeps its DateTimePicker
        /// ControlType whatever the enabled state.
        /// </summary>
        private static IEnumerable<ColorableElement> GetDateTimePickerElements(DateTimePicker dateTimePicker)
        {
            var elements = new List<ColorableElement>
            {
                new ColorableElement
                {
                    // The chained assignment gives the picker's own BackColor and the drop-down
                    // calendar's month background the same colour. The Text element below does the
                    // same for ForeColor and CalendarForeColor.
                    ControlType = ControlType.DateTimePicker, 
                    ElementType = ElementType.Background,
                    ApplyColor = color => dateTimePicker.BackColor = dateTimePicker.CalendarMonthBackground = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.DateTimePicker,
                    ElementType = ElementType.Text,
                    ApplyColor = color => dateTimePicker.ForeColor = dateTimePicker.CalendarForeColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.DateTimePickerCalendarTitle,
                    ElementType = ElementType.Background,
                    ApplyColor = color => dateTimePicker.CalendarTitleBackColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.DateTimePickerCalendarTitle,
                    ElementType = ElementType.Text,
                    ApplyColor = color => dateTimePicker.CalendarTitleForeColor = color,
                }
            };

            // Only the ColorableDatePicker subclass gets a themed border.
            if (dateTimePicker is ColorableDatePicker colorableDatePicker)
            {
                elements.Add(
                    new ColorableElement
                    {
                        ControlType = ControlType.DateTimePicker,
                        ElementType = ElementType.Border,
                        ApplyColor = color => colorableDatePicker.BorderColor = color,
                    });
            }

            return elements;
        }

        /// <summary>
        /// The hosted combo box is themed as a ToolStripDropDown through the item's own BackColor
        /// and ForeColor, instead of going through GetComboBoxElements.
        /// </summary>
        private static IEnumerable<ColorableElement> GetToolStripComboBoxElements(ToolStripComboBox toolStripComboBox)
        {
            return new[]
            {
                new ColorableElement
                {
                    ControlType = ControlType.ToolStripDropDown,
                    ElementType = ElementType.Background,
                    ApplyColor = color => toolStripComboBox.BackColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.ToolStripDropDown,
                    ElementType = ElementType.Text,
                    ApplyColor = color => toolStripComboBox.ForeColor = color,
                }
            };
        }

        /// <summary>
        /// The button itself gives no elements. Its drop-down items are flattened through the item
        /// switch, so nested drop-down buttons recurse.
        /// </summary>
        private static IEnumerable<ColorableElement> GetToolStripDropDownButtonElements(
            ToolStripDropDownButton toolStripDropDownButton)
        {
            return toolStripDropDownButton.DropDownItems.OfType<ToolStripItem>()
                .SelectMany(GetComponentElements);
        }

        /// <summary>
        /// The hosted text box gets background and text elements tagged ToolStripTextBox.
        /// </summary>
        private static IEnumerable<ColorableElement> GetToolStripTextBoxElements(
            ToolStripTextBox toolStripTextBox)
        {
            return new[]
            {
                new ColorableElement
                {
                    ControlType = ControlType.ToolStripTextBox,
                    ElementType = ElementType.Background,
                    ApplyColor = color => toolStripTextBox.BackColor = color,
                },
                new ColorableElement
                {
                    ControlType = ControlType.ToolStripTextBox,
                    ElementType = ElementType.Text,
                    ApplyColor = color => toolStripTextBox.ForeColor = color,
                }
            };
        }

        /// <summary>
        /// The hosted Control goes back through the public entry and is themed by its own type. A
        /// hosted control of an unhandled type throws there.
        /// </summary>
        private static IEnumerable<ColorableElement> GetToolStripControlHostElements(
            ToolStripControlHost toolStripControlHost)
        {
            return toolStripControlHost.Control.GetComponentElements();
        }

        /// <summary>
        /// On every Enabled change, each element's ControlType is recomputed from the new state and
        /// the element's ReApplyColor callback is invoked when one is set. Each element can then
        /// look up and apply the colour for its new type, for example moving from TextBox to
        /// TextBoxDisabled.
        /// </summary>
        private static void SubscribeEnabledChanged(
            Control control, 
            IEnumerable<ColorableElement> elements, 
            Func<bool, ControlType> getControlType)
        {
            control.EnabledChanged += (sender, args) =>
                elements.ForEach(element =>
                {
                    // control.Enabled is read when the event fires, not when the handler is
                    // subscribed, so the element follows the latest state.
                    element.ControlType = getControlType(control.Enabled);
                    element.ReApplyColor?.Invoke(element);
                });
        }
    }
}
