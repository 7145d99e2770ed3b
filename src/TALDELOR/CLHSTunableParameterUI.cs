/*
 * Builds and drives the editing controls for one CLHSTunableParameter inside a CLHSUIGroup: a
 * check box for bool, a single text box for int, float, double and string, a combo box for enum,
 * and two, three or four text boxes for Vector2, Vector3 and Color, with a name label before each
 * non-bool control. SetupUI must run before SetPosition, because positioning dereferences the
 * controls it creates. User edits return through the controls' callbacks, which parse the text,
 * write the value into the parameter and then raise OnChanged. The m_BeingSet flag mutes those
 * callbacks while SetupUI fills in initial values, and Dispose releases the controls for SetupUI
 * and the finalizer.
 */
using System;
using UnityEngine;

namespace TALDELOR
{
    public class CLHSTunableParameterUI : IDisposable
    {
        public delegate void ChangedCallback();

        /// <summary>
        /// Raised after a user edit has been written into the parameter; it is not raised when the
        /// text fails to parse.
        /// </summary>
        public ChangedCallback      OnChanged;

        private CLHSTunableParameter m_Parameter;
        /// <summary>
        /// True only while SetupUI runs, so a change callback raised by its own initial values
        /// returns early instead of writing them back into the parameter.
        /// </summary>
        private bool m_BeingSet = false;

        private CLHSUILabel m_Label;
        private CLHSUICheckBox m_CheckBox;
        private CLHSUIComboBox m_ComboBox;
        /// <summary>
        /// Which slots are filled depends on the type: one for scalars and strings, two, three or
        /// four for Vector2, Vector3 and Color. The remaining slots stay null.
        /// </summary>
        private CLHSUITextBox[] m_aTextBoxes = new CLHSUITextBox[4];

        public CLHSTunableParameterUI(CLHSTunableParameter param)
        {
            m_Parameter = param;
        }
        ~CLHSTunableParameterUI()
        {
            Dispose();
        }

        /// <summary>
        /// Each control is disposed and its field cleared, so a later call, such as the one at the
        /// start of SetupUI, skips controls already released.
        /// </summary>
        public void Dispose()
        {
            if (m_Label != null)
            {
                m_Label.Dispose();
                m_Label = null;
            }
            if (m_CheckBox != null)
            {
                m_CheckBox.Dispose();
                m_CheckBox = null;
            }
            if (m_ComboBox != null)
            {
                m_ComboBox.Dispose();
                m_ComboBox = null;
            }
            for (int i = 0; i < 4; ++i)
            {
                if (m_aTextBoxes[i] != null)
                {
                    m_aTextBoxes[i].Dispose();
                }
                m_aTextBoxes[i] = null;
            }
        }

        /// <summary>
        /// Only touches controls that exist; before SetupUI it has no effect.
        /// </summary>
        public void SetVisible(bool data)
        {
            if (m_Label != null) m_Label.m_Visible = data;
            if (m_CheckBox != null) m_CheckBox.m_Visible = data;
            if (m_ComboBox != null) m_ComboBox.m_Visible = data;
            for (int i = 0; i < 4; ++i)
            {
                if (m_aTextBoxes[i] != null) m_aTextBoxes[i].m_Visible = data;
            }
        }
        /// <summary>
        /// Tears down any previous controls and builds new ones for the parameter's current type
        /// and value. Every control starts at (0, 0) and SetPosition places it; namewidth is the
        /// label width, and the value controls share fullwidth minus namewidth.
        /// </summary>
        public void SetupUI(CLHSUIGroup owner, int namewidth, int fullwidth, int height)
        {
            m_BeingSet = true;

            Dispose();

            // The check box shows the name as its own caption across the full width, so only the
            // other types get a separate label.
            if (m_Parameter.m_Type != CLHSTunableParameter.EParamType.TYPE_BOOL)
            {
                m_Label = new CLHSUILabel(owner);
                m_Label.SetRect(new Rect(0, 0, namewidth, height));
                m_Label.m_Caption = m_Parameter.m_Name.GetString();
            }

            switch (m_Parameter.m_Type)
            {
                case CLHSTunableParameter.EParamType.TYPE_BOOL:
                    m_CheckBox = new CLHSUICheckBox(owner);
                    m_CheckBox.SetRect(new Rect(0, 0, fullwidth, height));
                    m_CheckBox.m_Caption = m_Parameter.m_Name.GetString();
                    m_CheckBox.m_Checked = m_Parameter.GetBoolData();
                    m_CheckBox.OnCheckChanged += OnCheckChanged;
                    break;

                case CLHSTunableParameter.EParamType.TYPE_INT:
                case CLHSTunableParameter.EParamType.TYPE_FLOAT:
                case CLHSTunableParameter.EParamType.TYPE_DOUBLE:
                case CLHSTunableParameter.EParamType.TYPE_STRING:
                    m_aTextBoxes[0] = new CLHSUITextBox(owner);
                    m_aTextBoxes[0].SetRect(new Rect(0, 0, fullwidth - namewidth, height));
                    switch (m_Parameter.m_Type)
                    {
                        case CLHSTunableParameter.EParamType.TYPE_INT:
                            m_aTextBoxes[0].SetText(m_Parameter.GetIntData().ToString());
                            break;
                        case CLHSTunableParameter.EParamType.TYPE_FLOAT:
                            m_aTextBoxes[0].SetText(m_Parameter.GetFloatData().ToString());
                            break;
                        case CLHSTunableParameter.EParamType.TYPE_DOUBLE:
                            m_aTextBoxes[0].SetText(m_Parameter.GetDoubleData().ToString());
                            break;
                        case CLHSTunableParameter.EParamType.TYPE_STRING:
                            // A null string is shown as empty text.
                            m_aTextBoxes[0].SetText(m_Parameter.GetStringData() == null ? string.Empty : m_Parameter.GetStringData());
                            break;
                    }
                    m_aTextBoxes[0].OnEditCompleted += OnEditCompleted;
                    break;
                case CLHSTunableParameter.EParamType.TYPE_ENUM:
                    m_ComboBox = new CLHSUIComboBox(owner);
                    m_ComboBox.SetRect(new Rect(0, 0, fullwidth - namewidth, height));
                    m_ComboBox.m_ListBox.CreateItems(m_Parameter.m_EnumStrings.Count);
                    for (int i = 0; i < m_Parameter.m_EnumStrings.Count; ++i)
                    {
                        m_ComboBox.m_ListBox.SetString(i, m_Parameter.m_EnumStrings[i]);
                    }
                    // The stored index is passed straight through, including -1 when the last name
                    // set was not in the list.
                    m_ComboBox.m_ListBox.m_SelectedIndex = m_Parameter.GetEnumData();
                    m_ComboBox.SetListBoxHeight(0);
                    m_ComboBox.OnSelectChanged += OnComboBoxChanged;
                    break;
                case CLHSTunableParameter.EParamType.TYPE_VECTOR2:
                    Vector2 v2 = m_Parameter.GetVector2Data();
                    for (int i = 0; i < 2; ++i)
                    {
                        m_aTextBoxes[i] = new CLHSUITextBox(owner);
                        // One third of the value area after a 4-pixel allowance for the two
                        // 2-pixel gaps SetPosition leaves, so Vector2 boxes get the same width as
                        // Vector3 boxes. Example: fullwidth 300 and namewidth 100 give (300 - 4 -
                        // 100) / 3 = 65 with integer division.
                        m_aTextBoxes[i].SetRect(new Rect(0, 0, (fullwidth - 4 - namewidth) / 3, height));
                        m_aTextBoxes[i].OnEditCompleted += OnVector2Changed;
                    }
                    m_aTextBoxes[0].SetText(v2.x.ToString());
                    m_aTextBoxes[1].SetText(v2.y.ToString());
                    break;
                case CLHSTunableParameter.EParamType.TYPE_VECTOR3:
                    Vector3 v3 = m_Parameter.GetVector3Data();
                    for (int i = 0; i < 3; ++i)
                    {
                        m_aTextBoxes[i] = new CLHSUITextBox(owner);
                        m_aTextBoxes[i].SetRect(new Rect(0, 0, (fullwidth - 4 - namewidth) / 3, height));
                        m_aTextBoxes[i].OnEditCompleted += OnVector3Changed;
                    }
                    m_aTextBoxes[0].SetText(v3.x.ToString());
                    m_aTextBoxes[1].SetText(v3.y.ToString());
                    m_aTextBoxes[2].SetText(v3.z.ToString());
                    break;
                case CLHSTunableParameter.EParamType.TYPE_COLOR:
                    Color col = m_Parameter.GetColorData();
                    for (int i = 0; i < 4; ++i)
                    {
                        m_aTextBoxes[i] = new CLHSUITextBox(owner);
                        // Four boxes with three 2-pixel gaps: fullwidth 300 and namewidth 100 give
                        // (300 - 6 - 100) / 4 = 48.
                        m_aTextBoxes[i].SetRect(new Rect(0, 0, (fullwidth - 6 - namewidth) / 4, height));
                        m_aTextBoxes[i].OnEditCompleted += OnColorChanged;
                    }
                    m_aTextBoxes[0].SetText(col.r.ToString());
                    m_aTextBoxes[1].SetText(col.g.ToString());
                    m_aTextBoxes[2].SetText(col.b.ToString());
                    m_aTextBoxes[3].SetText(col.a.ToString());
                    break;
            }

            m_BeingSet = false;
        }

        /// <summary>
        /// Places the label at (x, y) and the value controls after it on the same row, one label
        /// width away. posXType and posYType are copied to every control before its SetRect, so
        /// alignment against the owner is the same for the whole row. Requires a prior SetupUI,
        /// since the non-bool branches read m_Label and the value controls.
        /// </summary>
        public void SetPosition(int x, int y, CLHSUIBase.EPosXType posXType, CLHSUIBase.EPosYType posYType)
        {
            Rect rc;

            if (m_Parameter.m_Type != CLHSTunableParameter.EParamType.TYPE_BOOL)
            {
                m_Label.m_PosXType = posXType;
                m_Label.m_PosYType = posYType;
                rc = m_Label.m_Rect;
                rc.x = (float)x;
                rc.y = (float)y;
                m_Label.SetRect(rc);
            }

            switch (m_Parameter.m_Type)
            {
                case CLHSTunableParameter.EParamType.TYPE_BOOL:
                    m_CheckBox.m_PosXType = posXType;
                    m_CheckBox.m_PosYType = posYType;
                    rc = m_CheckBox.m_Rect;
                    rc.x = (float)x;
                    rc.y = (float)y;
                    m_CheckBox.SetRect(rc);
                    break;

                case CLHSTunableParameter.EParamType.TYPE_INT:
                case CLHSTunableParameter.EParamType.TYPE_FLOAT:
                case CLHSTunableParameter.EParamType.TYPE_DOUBLE:
                case CLHSTunableParameter.EParamType.TYPE_STRING:
                    m_aTextBoxes[0].m_PosXType = posXType;
                    m_aTextBoxes[0].m_PosYType = posYType;
                    rc = m_aTextBoxes[0].m_Rect;
                    // With right alignment CLHSUIBase.SetRect draws at owner width minus x, so
                    // subtracting the label width here moves the box toward the right and puts it
                    // right after the label.
                    if (posXType == CLHSUIBase.EPosXType.POSX_RIGHT)
                    {
                        rc.x = x - m_Label.m_Rect.width;
                    }
                    else
                    {
                        rc.x = x + m_Label.m_Rect.width;
                    }
                    rc.y = (float)y;
                    m_aTextBoxes[0].SetRect(rc);
                    break;
                case CLHSTunableParameter.EParamType.TYPE_ENUM:
                    m_ComboBox.m_PosXType = posXType;
                    m_ComboBox.m_PosYType = posYType;
                    rc = m_ComboBox.m_Rect;
                    if (posXType == CLHSUIBase.EPosXType.POSX_RIGHT)
                    {
                        rc.x = x - m_Label.m_Rect.width;
                    }
                    else
                    {
                        rc.x = x + m_Label.m_Rect.width;
                    }
                    rc.y = (float)y;
                    m_ComboBox.SetRect(rc);
                    break;
                case CLHSTunableParameter.EParamType.TYPE_VECTOR2:
                    for (int i = 0; i < 2; ++i)
                    {
                        m_aTextBoxes[i].m_PosXType = posXType;
                        m_aTextBoxes[i].m_PosYType = posYType;
                        rc = m_aTextBoxes[i].m_Rect;
                        if (posXType == CLHSUIBase.EPosXType.POSX_RIGHT)
                        {
                            // The subtraction mirrors the left-aligned step, so once SetRect
                            // converts from the right side the boxes still run left to right.
                            rc.x = (x - m_Label.m_Rect.width) - (i * (rc.width + 2));
                        }
                        else
                        {
                            // Each further box steps one box width plus a 2-pixel gap. Example
                            // with left alignment, x 10, label width 100 and box width 65: boxes
                            // at 110 and 177.
                            rc.x = (x + m_Label.m_Rect.width) + (i * (rc.width + 2));
                        }
                        rc.y = (float)y;
                        m_aTextBoxes[i].SetRect(rc);
                    }
                    break;
                case CLHSTunableParameter.EParamType.TYPE_VECTOR3:
                    for (int i = 0; i < 3; ++i)
                    {
                        m_aTextBoxes[i].m_PosXType = posXType;
                        m_aTextBoxes[i].m_PosYType = posYType;
                        rc = m_aTextBoxes[i].m_Rect;
                        if (posXType == CLHSUIBase.EPosXType.POSX_RIGHT)
                        {
                            rc.x = (x - m_Label.m_Rect.width) - (i * (rc.width + 2));
                        }
                        else
                        {
                            rc.x = (x + m_Label.m_Rect.width) + (i * (rc.width + 2));
                        }
                        rc.y = (float)y;
                        m_aTextBoxes[i].SetRect(rc);
                    }
                    break;
                case CLHSTunableParameter.EParamType.TYPE_COLOR:
                    for (int i = 0; i < 4; ++i)
                    {
                        m_aTextBoxes[i].m_PosXType = posXType;
                        m_aTextBoxes[i].m_PosYType = posYType;
                        rc = m_aTextBoxes[i].m_Rect;
                        if (posXType == CLHSUIBase.EPosXType.POSX_RIGHT)
                        {
                            rc.x = (x - m_Label.m_Rect.width) - (i * (rc.width + 2));
                        }
                        else
                        {
                            rc.x = (x + m_Label.m_Rect.width) + (i * (rc.width + 2));
                        }
                        rc.y = (float)y;
                        m_aTextBoxes[i].SetRect(rc);
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void SendChangedEvent()
        {
            if (OnChanged != null) OnChanged();
        }

        private void OnCheckChanged(CLHSUIBase ui)
        {
            if (m_BeingSet) return;
            m_Parameter.SetBoolData(m_CheckBox.m_Checked);
            SendChangedEvent();
        }
        /// <summary>
        /// Shared by the four single-box types; the switch picks the parser from the parameter's
        /// type. Convert parses with the current culture, so that culture decides which decimal
        /// separator is accepted.
        /// </summary>
        private void OnEditCompleted(CLHSUIBase ui)
        {
            if (m_BeingSet) return;
            // Text that does not parse or is out of range leaves the parameter as it was, and
            // OnChanged does not fire.
            try
            {
                switch (m_Parameter.m_Type)
                {
                    case CLHSTunableParameter.EParamType.TYPE_INT:
                        m_Parameter.SetIntData(Convert.ToInt32(m_aTextBoxes[0].m_Text)); break;
                    case CLHSTunableParameter.EParamType.TYPE_FLOAT:
                        m_Parameter.SetFloatData(Convert.ToSingle(m_aTextBoxes[0].m_Text)); break;
                    case CLHSTunableParameter.EParamType.TYPE_DOUBLE:
                        m_Parameter.SetDoubleData(Convert.ToDouble(m_aTextBoxes[0].m_Text)); break;
                    case CLHSTunableParameter.EParamType.TYPE_STRING:
                        m_Parameter.SetStringData(m_aTextBoxes[0].m_Text); break;
                }
            }
            catch (FormatException) { return; }
            catch (OverflowException) { return; }
            SendChangedEvent();

        }
        private void OnComboBoxChanged(CLHSUIBase ui)
        {
            if (m_BeingSet) return;
            // The combo box caption, not its selected index, is matched against m_EnumStrings. The
            // stored value is the first entry equal to the shown text, or -1 if none is.
            m_Parameter.SetEnumData(m_ComboBox.m_Caption);
            SendChangedEvent();
        }
        private void OnVector2Changed(CLHSUIBase ui)
        {
            if (m_BeingSet) return;
            Vector2 data;
            // Both boxes are parsed before anything is written, so a bad entry in either one
            // leaves the whole vector unchanged. A valid edit in one box still re-reads the other
            // box and stores its value.
            try { data = new Vector2(Convert.ToSingle(m_aTextBoxes[0].m_Text), Convert.ToSingle(m_aTextBoxes[1].m_Text)); }
            catch (FormatException) { return; }
            catch (OverflowException) { return; }
            m_Parameter.SetVector2Data(data);
            SendChangedEvent();
        }
        private void OnVector3Changed(CLHSUIBase ui)
        {
            if (m_BeingSet) return;
            Vector3 data;
            // The same all-or-nothing parse as Vector2, over three boxes.
            try { data = new Vector3(Convert.ToSingle(m_aTextBoxes[0].m_Text), Convert.ToSingle(m_aTextBoxes[1].m_Text), Convert.ToSingle(m_aTextBoxes[2].m_Text)); }
            catch (FormatException) { return; }
            catch (OverflowException) { return; }
            m_Parameter.SetVector3Data(data);
            SendChangedEvent();
        }
        private void OnColorChanged(CLHSUIBase ui)
        {
            if (m_BeingSet) return;
            // All four channels are reparsed on an edit to any box. The values are not clamped, so
            // 2 or -1 pass straight into the Color.
            Color data;
            try
            {
                data = new Color(Convert.ToSingle(m_aTextBoxes[0].m_Text), 
                                 Convert.ToSingle(m_aTextBoxes[1].m_Text),
                                 Convert.ToSingle(m_aTextBoxes[2].m_Text),
                                 Convert.ToSingle(m_aTextBoxes[3].m_Text));
            }
            catch (FormatException) { return; }
            catch (OverflowException) { return; }
            m_Parameter.SetColorData(data);
            SendChangedEvent();
        }
    }
}
