/*
 * Edits one CartoonElement held in m_cartoon: its mode, chosen by three radio buttons, its frame
 * settings and a timeline of elements and their frame ranges shown in a TimerShaftControl. Reset
 * copies the model into the timeline and the text boxes, and CheckChanged then shows the fields
 * for the current mode. Timeline events and the LostFocus handlers of the text boxes write each
 * edit straight back into the same CartoonElement and then call Config.FileChange. Selecting a
 * range on the timeline opens a matching property editor beside it. Because m_cartoon starts null,
 * the first call to Reset, made by the constructor, must get a non-null cartoon.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using _3D_Telsavan.Forms;

namespace _3D_Telsavan.Controls
{
    public partial class CartoonEdit : UserControl
    {
        /// <summary>
        /// Builds the designer layout, puts localized text on the controls that keep fixed
        /// captions, wires every timeline and text box event, then loads the given cartoon through
        /// Reset.
        /// </summary>
        public CartoonEdit(CartoonElement cartoon)
        {
            InitializeComponent();

            this.radioButtonModel1.Text = Language.CartoonType1;
            this.radioButtonModel2.Text = Language.CartoonType2;
            this.radioButtonModel3.Text = Language.CartoonType3;
            this.buttonScript.Text = Language.EditScript;
            // The frame/time and loop/type labels are not set here because CheckChanged relabels
            // them for each mode.
            this.labelDelay.Text = Language.LabelDelay + ":";

            this.timerShaftControl1.m_addNewElement += new TimerShaftControl.AddNewElementEvent(timerShaftControl1_m_addNewElement);
            this.timerShaftControl1.m_deleteElement += new TimerShaftControl.DeleteElementEvent(timerShaftControl1_m_deleteElement);
            this.timerShaftControl1.m_addNewProperty += new TimerShaftControl.AddNewPropertyEvent(timerShaftControl1_m_addNewProperty);
            this.timerShaftControl1.m_deleteProperty += new TimerShaftControl.DeletePropertyEvent(timerShaftControl1_m_deleteProperty);
            this.timerShaftControl1.m_selectProperty += new TimerShaftControl.SelectPropertyEvent(timerShaftControl1_m_selectProperty);
            this.timerShaftControl1.m_moveProperty += new TimerShaftControl.SelectPropertyEvent(timerShaftControl1_m_moveProperty);
            this.timerShaftControl1.m_selectFrame += new TimerShaftControl.SelectFrameEvent(timerShaftControl1_m_selectFrame);
            this.timerShaftControl1.m_moveUpElement += new TimerShaftControl.MoveElementEvent(timerShaftControl1_m_moveUpElement);
            this.timerShaftControl1.m_moveDownElement += new TimerShaftControl.MoveElementEvent(timerShaftControl1_m_moveDownElement);
            this.timerShaftControl1.m_modifyPostion += new TimerShaftControl.ModifyPostion(TimerShaftControl1_m_modifyPostion);
            // Each text box validates on LostFocus; its KeyPress handler only moves focus away on
            // Enter, so Enter and Tab run the same validation.
            this.textBoxFrameOrTime.KeyPress += new KeyPressEventHandler(textBoxFrameCount_KeyPress);
            this.textBoxFrameOrTime.LostFocus += new EventHandler(textBoxFrameCount_LostFocus);
            this.textBoxDelay.KeyPress += new KeyPressEventHandler(textBoxDelay_KeyPress);
            this.textBoxDelay.LostFocus += new EventHandler(textBoxDelay_LostFocus);
            this.textBoxLoop.KeyPress += new KeyPressEventHandler(textBoxLoop_KeyPress);
            this.textBoxLoop.LostFocus += new EventHandler(textBoxLoop_LostFocus);

            this.radioButtonModel1.CheckedChanged += RadioButtonModel1_CheckedChanged;
            this.radioButtonModel2.CheckedChanged += RadioButtonModel2_CheckedChanged;
            this.radioButtonModel3.CheckedChanged += RadioButtonModel3_CheckedChanged;

            Reset(cartoon);
        }

        /// <summary>
        /// Index 0, 1 or 2 is cast directly to CartoonType, so the radio order must match the enum
        /// values that Reset maps: Normal to the first button, Script to the second, anything else
        /// to the third. Reset(null) rebuilds the whole view for the new mode from the current
        /// m_cartoon. The flag check stops this from running while Reset or CheckChanged set the
        /// radios from code.
        /// </summary>
        private void RadioButtonModelChanged(int index)
        {
            if (m_enableRadioChange)
            {
                m_cartoon.m_type = (CartoonType)index;
                Reset(null);
                Config.FileChange();
            }
        }

        /// <summary>
        /// CheckedChanged fires on the button being cleared as well as on the one being set, so
        /// only the newly checked button forwards its index; a single mode change makes one call,
        /// not two.
        /// </summary>
        private void RadioButtonModel3_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonModel3.Checked)
            {
                RadioButtonModelChanged(2);
            }
        }

        private void RadioButtonModel2_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonModel2.Checked)
            {
                RadioButtonModelChanged(1);
            }
        }

        private void RadioButtonModel1_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonModel1.Checked)
            {
                RadioButtonModelChanged(0);
            }
        }

        /// <summary>
        /// Raised by the timeline to edit a range by number; the modal dialog reports the new start
        /// and length back through Form_m_modifyPostion, and is disposed after it closes.
        /// </summary>
        private void TimerShaftControl1_m_modifyPostion(int start, int lenth)
        {
            FormModifyPostion form = new FormModifyPostion(start, lenth);
            form.m_modifyPostion += Form_m_modifyPostion;
            form.ShowDialog();
            form.Dispose();
        }

        /// <summary>
        /// Returns the timeline's own answer, so the dialog learns whether the timeline accepted
        /// the new start and length.
        /// </summary>
        private bool Form_m_modifyPostion(int start, int lenth)
        {
            return this.timerShaftControl1.ModifyCurrentPostion(start, lenth);
        }

        /// <summary>
        /// Passing null keeps the current cartoon and only refreshes the view, which is how a mode
        /// change rebuilds the screen.
        /// </summary>
        public void Reset(CartoonElement cartoon)
        {
            if (cartoon != null)
            {
                m_cartoon = cartoon;
            }
            this.groupBoxName.Text = m_cartoon.Name;

            // Clearing the flag while the radios are set keeps their CheckedChanged handlers from
            // writing the type back and calling Reset again.
            m_enableRadioChange = false;
            if (m_cartoon.m_type == CartoonType.Normal)
            {
                this.radioButtonModel1.Checked = true;
            }
            else if (m_cartoon.m_type == CartoonType.Script)
            {
                this.radioButtonModel2.Checked = true;
            }
            else
            {
                this.radioButtonModel3.Checked = true;
            }
            m_enableRadioChange = true;

            // In audio mode the timeline length comes from Config.AudioFrameCount instead of the
            // cartoon's own frame count.
            int totalFrame = m_cartoon.m_frames.m_frameCount;
            if (m_cartoon.m_type == CartoonType.Audio)
            {
                totalFrame = Config.AudioFrameCount;
            }

            this.textBoxDelay.Text = m_cartoon.m_frames.m_delay.ToString();
            // For audio cartoons CheckChanged, called at the end, overwrites this box with the
            // audio type.
            this.textBoxLoop.Text = m_cartoon.m_frames.m_loop.ToString();

            // Converts each FrameElement into a timeline row whose m_obj points back at the model
            // object, so later timeline events can reach the model by casting m_obj.
            List<TimerShaftControl.SingleFunction> list = new List<TimerShaftControl.SingleFunction>();
            for (int i = 0; i < m_cartoon.m_frames.m_element.Count; i++)
            {
                FrameElement element = m_cartoon.m_frames.m_element[i];
                TimerShaftControl.SingleFunction single = new TimerShaftControl.SingleFunction();

                if (element.m_t == FrameElement.ElementType.SetGraph)
                {
                    single.m_name = Language.MenuGraphFun2;
                    single.m_t = TimerShaftControl.MenuType1.AddGraph;
                }
                else if (element.m_t == FrameElement.ElementType.DrawBall)
                {
                    single.m_name = Language.MenuBallFun2;
                    single.m_t = TimerShaftControl.MenuType1.AddBall;
                }
                else if (element.m_t == FrameElement.ElementType.TitleStyle)
                {
                    single.m_name = Language.MenuTitleFun2;
                    single.m_t = TimerShaftControl.MenuType1.AddTitle;
                }

                single.m_obj = element;

                for (int j = 0; j < element.m_properties.Count; j++)
                {
                    FrameProperty pro = element.m_properties[j];
                    TimerShaftControl.ElementProperty shaftProperty = new TimerShaftControl.ElementProperty();
                    shaftProperty.m_startIndex = pro.m_startIndex;
                    // The model stores an inclusive end index and the timeline a length: start 5
                    // and end 9 give length 9 - 5 + 1 = 5.
                    shaftProperty.m_lenth = pro.m_endIndex - pro.m_startIndex + 1;
                    // Each range takes its row's menu type, which later picks both the editor
                    // control and the FrameProperty subclass to cast to.
                    shaftProperty.m_t = single.m_t;
                    shaftProperty.m_obj = pro;

                    single.m_properties.Add(shaftProperty);
                }
                list.Add(single);
            }
            this.timerShaftControl1.SetList(list, totalFrame);
            // CheckChanged runs last so the mode-dependent labels and values replace what was set
            // above.
            CheckChanged();
        }

        /// <summary>
        /// Text that does not parse as an integer puts the stored delay back and changes nothing. A
        /// parsed value is clamped to 10..99999, so "5" becomes 10, and the result is written to
        /// both the box and the model.
        /// </summary>
        private void textBoxDelay_LostFocus(object sender, EventArgs e)
        {
            string textDelay = this.textBoxDelay.Text;
            int delay = 0;
            try
            {
                delay = int.Parse(textDelay);
            }
            catch
            {
                this.textBoxDelay.Text = m_cartoon.m_frames.m_delay.ToString();
                return;
            }
            if (delay < 10)
            {
                delay = 10;
            }
            else if (delay > 99999)
            {
                delay = 99999;
            }
            this.textBoxDelay.Text = delay.ToString();
            m_cartoon.m_frames.m_delay = delay;
            Config.FileChange();
        }

        /// <summary>
        /// One box serves two modes: with the first radio checked it holds the frame count,
        /// otherwise the execution time stored in m_audioTime. Failed parsing restores the stored
        /// value for whichever mode is active.
        /// </summary>
        private void textBoxFrameCount_LostFocus(object sender, EventArgs e)
        {
            bool isFrame = this.radioButtonModel1.Checked;
            string textFrameCount = this.textBoxFrameOrTime.Text;
            int frameCount = 0;
            try
            {
                frameCount = int.Parse(textFrameCount);
            }
            catch
            {
                if (isFrame)
                {
                    this.textBoxFrameOrTime.Text = m_cartoon.m_frames.m_frameCount.ToString();
                }
                else
                {
                    this.textBoxFrameOrTime.Text = m_cartoon.m_audioTime.ToString();
                }
                return;
            }
            if (isFrame)
            {//帧数
                // Frame count is clamped to 1..100000, so 0 or -3 become 1.
                if (frameCount <= 0)
                {
                    frameCount = 1;
                }
                else if (frameCount > 100000)
                {
                    frameCount = 100000;
                }
            }
            else
            {//执行时间
                // Execution time is only floored at 0 and has no upper bound.
                if (frameCount < 0)
                {
                    frameCount = 0;
                }
            }
            this.textBoxFrameOrTime.Text = frameCount.ToString();
            if (isFrame)
            {
                m_cartoon.m_frames.m_frameCount = frameCount;
                // Only the frame count is passed to the timeline; a new execution time leaves the
                // timeline length as it is.
                this.timerShaftControl1.FrameCount = frameCount;
            }
            else
            {
                m_cartoon.m_audioTime = frameCount;
            }
            Config.FileChange();
        }

        /// <summary>
        /// In audio mode this box holds m_audioType, in other modes the loop count; failed parsing
        /// restores whichever value the current mode uses.
        /// </summary>
        private void textBoxLoop_LostFocus(object sender, EventArgs e)
        {
            string textLoop = this.textBoxLoop.Text;
            int loop = 0;
            try
            {
                loop = int.Parse(textLoop);
            }
            catch
            {
                this.textBoxLoop.Text = (m_cartoon.m_type == CartoonType.Audio ? m_cartoon.m_audioType : m_cartoon.m_frames.m_loop).ToString();
                return;
            }
            if (m_cartoon.m_type == CartoonType.Audio)
            {
                // Audio type accepts only 0, 1 or 2; any other value, such as 3 or -1, is replaced
                // by 0 and not clamped to the nearest end.
                if (loop < 0 || loop > 2)
                {
                    loop = 0;
                }
                this.textBoxLoop.Text = loop.ToString();
                m_cartoon.m_audioType = loop;
            }
            else
            {
                // Loop count is clamped to 1..99999, so 0 becomes 1.
                if (loop <= 0)
                {
                    loop = 1;
                }
                else if (loop > 99999)
                {
                    loop = 99999;
                }
                this.textBoxLoop.Text = loop.ToString();
                m_cartoon.m_frames.m_loop = loop;
            }
            Config.FileChange();
        }

        /// <summary>
        /// Moving focus to the timeline raises LostFocus on this box, which runs the validation and
        /// stores the value.
        /// </summary>
        private void textBoxDelay_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.timerShaftControl1.Focus();
            }
        }

        private void textBoxFrameCount_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.timerShaftControl1.Focus();
            }
        }

        private void textBoxLoop_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.timerShaftControl1.Focus();
            }
        }

        /// <summary>
        /// Hands the full element list and the chosen frame index to Debug.SetMainView.
        /// </summary>
        void timerShaftControl1_m_selectFrame(int index)
        {
            Debug.SetMainView(m_cartoon.m_frames.m_element, index);
        }

        /// <summary>
        /// Acts only when the selection actually changes, so clicking the same range again keeps
        /// the open editor. The old editor is always removed first; null selection just closes it.
        /// </summary>
        void timerShaftControl1_m_selectProperty(TimerShaftControl.ElementProperty pro)
        {
            if (this.m_currentObject != pro)
            {
                this.m_currentObject = pro;
                if (pro == null)
                {
                    if (this.m_currentControl != null)
                    {
                        this.panelFrame.Controls.Remove(this.m_currentControl);
                        this.m_currentControl = null;
                    }

                }
                else
                {
                    if (this.m_currentControl != null)
                    {
                        this.panelFrame.Controls.Remove(this.m_currentControl);
                        this.m_currentControl = null;
                    }
                    if (pro.m_t == TimerShaftControl.MenuType1.AddGraph)
                    {
                        // The cast depends on m_obj having been created as the subclass that
                        // matches the range's menu type, as Reset and the add-property handler
                        // both do.
                        PropertyGraph pg = new PropertyGraph((FrameGraph)pro.m_obj);
                        this.m_currentControl = pg;
                    }
                    else if (pro.m_t == TimerShaftControl.MenuType1.AddBall)
                    {
                        PropertyBall pg = new PropertyBall((FrameBall)pro.m_obj);
                        this.m_currentControl = pg;
                    }
                    else if (pro.m_t == TimerShaftControl.MenuType1.AddTitle)
                    {
                        PropertyTitle pg = new PropertyTitle((FrameTitle)pro.m_obj);
                        this.m_currentControl = pg;
                    }
                    // The editor sits just right of the timeline, shares its top and height, and
                    // is anchored to the right so it follows the panel when the control is
                    // resized.
                    this.m_currentControl.Location = new Point(this.timerShaftControl1.Right + 1, this.timerShaftControl1.Top);
                    this.m_currentControl.Height = this.timerShaftControl1.Height;
                    this.m_currentControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
                    this.panelFrame.Controls.Add(this.m_currentControl);
                }
            }
            
        }

        /// <summary>
        /// Copies the moved range back into the model, turning length into an inclusive end: start
        /// 3 and length 4 give end index 6.
        /// </summary>
        void timerShaftControl1_m_moveProperty(TimerShaftControl.ElementProperty pro)
        {
            FrameProperty frameProperty = (FrameProperty)pro.m_obj;
            frameProperty.m_startIndex = pro.m_startIndex;
            frameProperty.m_endIndex = pro.m_startIndex + pro.m_lenth - 1;
            Config.FileChange();
        }

        /// <summary>
        /// Removes the FrameProperty by reference from its element and closes any open editor,
        /// since it may be showing the deleted range.
        /// </summary>
        void timerShaftControl1_m_deleteProperty(TimerShaftControl.SingleFunction single, TimerShaftControl.ElementProperty pro)
        {
            FrameElement element = (FrameElement)single.m_obj;
            element.m_properties.Remove((FrameProperty)pro.m_obj);
            if (this.m_currentControl != null)
            {
                this.panelFrame.Controls.Remove(this.m_currentControl);
                this.m_currentControl = null;
            }
            Config.FileChange();
        }

        /// <summary>
        /// Creates the FrameProperty subclass that matches the row's type and links it to the
        /// timeline range through the ref parameter, so later move, select and delete events can
        /// reach it. Inserting at the timeline's index keeps the model list in the same order as
        /// the row's ranges.
        /// </summary>
        void timerShaftControl1_m_addNewProperty(TimerShaftControl.SingleFunction single, int index, ref TimerShaftControl.ElementProperty pro)
        {
            FrameElement element = (FrameElement)single.m_obj;
            FrameProperty frameProperty = null;
            if (single.m_t == TimerShaftControl.MenuType1.AddGraph)
            {
                frameProperty = new FrameGraph();
            }
            else if (single.m_t == TimerShaftControl.MenuType1.AddBall)
            {
                frameProperty = new FrameBall();
            }
            else if (single.m_t == TimerShaftControl.MenuType1.AddTitle)
            {
                frameProperty = new FrameTitle();
            }
            frameProperty.m_startIndex = pro.m_startIndex;
            frameProperty.m_endIndex = pro.m_startIndex + pro.m_lenth - 1;
            pro.m_obj = frameProperty;
            
            element.m_properties.Insert(index, frameProperty);
            Config.FileChange();
        }

        /// <summary>
        /// Swaps the element with the one after it by removing and reinserting; the index must be
        /// below Count - 1, and the timeline is expected to have reordered its own rows already.
        /// </summary>
        void timerShaftControl1_m_moveDownElement(int index)
        {
            FrameElement ele = m_cartoon.m_frames.m_element[index];
            m_cartoon.m_frames.m_element.RemoveAt(index);
            m_cartoon.m_frames.m_element.Insert(index + 1, ele);
            Config.FileChange();
        }

        /// <summary>
        /// Same swap with the element before it, so the index must be at least 1.
        /// </summary>
        void timerShaftControl1_m_moveUpElement(int index)
        {
            FrameElement ele = m_cartoon.m_frames.m_element[index];
            m_cartoon.m_frames.m_element.RemoveAt(index);
            m_cartoon.m_frames.m_element.Insert(index - 1, ele);
            Config.FileChange();
        }

        /// <summary>
        /// Removes the row's FrameElement from the model by reference, along with all of its
        /// properties.
        /// </summary>
        void timerShaftControl1_m_deleteElement(TimerShaftControl.SingleFunction single)
        {
            FrameElement ele = (FrameElement)single.m_obj;
            m_cartoon.m_frames.m_element.Remove(ele);
            Config.FileChange();
        }

        /// <summary>
        /// A row whose m_obj already holds a FrameElement reuses it; otherwise a new element of the
        /// matching type is made and stored back through the ref parameter. The element is always
        /// appended, so new rows are expected at the end of the timeline.
        /// </summary>
        void timerShaftControl1_m_addNewElement(ref TimerShaftControl.SingleFunction single)
        {
            FrameElement ele = single.m_obj as FrameElement;
            if (ele == null)
            {
                ele = new FrameElement();
                if (single.m_t == TimerShaftControl.MenuType1.AddGraph)
                {
                    ele.m_t = FrameElement.ElementType.SetGraph;
                }
                else if (single.m_t == TimerShaftControl.MenuType1.AddBall)
                {
                    ele.m_t = FrameElement.ElementType.DrawBall;
                }
                else if (single.m_t == TimerShaftControl.MenuType1.AddTitle)
                {
                    ele.m_t = FrameElement.ElementType.TitleStyle;
                }
                single.m_obj = ele;
            }

            m_cartoon.m_frames.m_element.Add(ele);
            Config.FileChange();
        }

        /// <summary>
        /// Script-mode cartoons are edited only through this modal dialog, which gets the cartoon's
        /// name and script object.
        /// </summary>
        private void buttonScript_Click(object sender, EventArgs e)
        {
            FormScript dialog = new FormScript(m_cartoon.Name, m_cartoon.m_script);
            dialog.ShowDialog();
            dialog.Dispose();
        }

        /// <summary>
        /// Sets the radio for the stored type with change handling turned off, then shows the
        /// widgets for that mode. Frame mode and audio mode reuse the same two text boxes with
        /// different labels and values; script mode hides the frame panel and shows only the script
        /// button.
        /// </summary>
        private void CheckChanged()
        {
            m_enableRadioChange = false;
            if (m_cartoon.m_type == CartoonType.Normal)
            {
                this.radioButtonModel1.Checked = true;
            }
            else if (m_cartoon.m_type == CartoonType.Script)
            {
                this.radioButtonModel2.Checked = true;
            }
            else
            {
                this.radioButtonModel3.Checked = true;
            }
            m_enableRadioChange = true;

            if (this.radioButtonModel1.Checked)
            {
                this.panelFrame.Visible = true;
                this.buttonScript.Visible = false;
                this.labelFrameOrTime.Text = Language.LabelFrameCount + ":";
                this.textBoxFrameOrTime.Text = m_cartoon.m_frames.m_frameCount.ToString();
                this.labelLoopOrType.Text = Language.LabelLoop + ":";
                this.textBoxLoop.Text = m_cartoon.m_frames.m_loop.ToString();
            }
            else if (this.radioButtonModel2.Checked)
            {
                this.panelFrame.Visible = false;
                this.buttonScript.Visible = true;
            }
            else
            {
                this.panelFrame.Visible = true;
                this.buttonScript.Visible = false;
                this.labelFrameOrTime.Text = Language.LabelExeTime + ":";
                this.textBoxFrameOrTime.Text = m_cartoon.m_audioTime.ToString();
                this.labelLoopOrType.Text = Language.LabelAudioType + ":";
                this.textBoxLoop.Text = m_cartoon.m_audioType.ToString();
            }
        }

        /// <summary>
        /// The cartoon being edited; replaced only by a non-null argument to Reset, and changed in
        /// place by every handler.
        /// </summary>
        private CartoonElement m_cartoon = null;
        /// <summary>
        /// Timeline range whose editor is open, compared by reference to skip repeated selections.
        /// </summary>
        private object m_currentObject;
        /// <summary>
        /// Property editor currently added to panelFrame, or null when none is open.
        /// </summary>
        private System.Windows.Forms.Control m_currentControl = null;
        /// <summary>
        /// False while code sets the radios, so their handlers do not treat that as a user change
        /// of mode.
        /// </summary>
        private bool m_enableRadioChange = true;

    }
}
