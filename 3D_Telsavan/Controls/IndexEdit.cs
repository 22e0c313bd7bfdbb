/*
 * Shows IndexData.Buff as a comma-separated list of numbers and writes edits back into it.
 * ButtonChange turns the radio buttons and the sign box into a DisplayType and re-renders the text
 * only when that type changes. UpdateText decodes Buff low byte first into the text. When the text
 * box loses focus, TransText parses the list with GetArray, packs it into bytes and replaces Buff;
 * the text is then re-rendered from the new bytes and the file is marked as changed.
 */
namespace _3D_Telsavan.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class IndexEdit : UserControl
    {
        private IContainer components = null;
        private GroupBox groupBoxName;
        private TextBox textBoxEdit;
        private RadioButton radioButtonDWord;
        private RadioButton radioButtonWord;
        private RadioButton radioButtonByte;
        private CheckBox checkBoxSign;
        /// <summary>
        /// Starts as Null so the first ButtonChange call, raised by checking Byte in the
        /// constructor, always renders the text.
        /// </summary>
        private DisplayType m_type = DisplayType.Null;
        private IndexData m_index;

        public IndexEdit(IndexData index)
        {
            this.InitializeComponent();
            this.m_index = index;
            this.groupBoxName.Text = this.m_index.Name;
            this.radioButtonByte.Text = Language.EditByte;
            this.radioButtonWord.Text = Language.EditWord;
            this.radioButtonDWord.Text = Language.EditDWord;
            this.checkBoxSign.Text = Language.EditSign;
            // This assignment raises radioButton_CheckedChanged, which fills the text box for the
            // first time.
            this.radioButtonByte.Checked = true;
            this.textBoxEdit.LostFocus += new EventHandler(this.textBoxEdit_LostFocus);
        }

        /// <summary>
        /// Signed types sit right after their unsigned ones in DisplayType, so adding 1 for a
        /// checked sign box selects them; for example, Word + 1 is sWord.
        /// </summary>
        private void ButtonChange()
        {
            DisplayType displayType = DisplayType.Null;
            int signOffset = this.checkBoxSign.Checked ? 1 : 0;
            if (this.radioButtonByte.Checked)
            {
                displayType = DisplayType.Byte + signOffset;
            }
            else if (this.radioButtonWord.Checked)
            {
                displayType = DisplayType.Word + signOffset;
            }
            else
            {
                displayType = DisplayType.DWord + signOffset;
            }
            if (displayType != this.m_type)
            {
                this.m_type = displayType;
                this.UpdateText();
            }
        }

        private void checkBoxSign_CheckedChanged(object sender, EventArgs e)
        {
            this.ButtonChange();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Entries that fail to convert, including empty ones and out-of-range values such as 300
        /// for byte, become 0. The list is padded with zeros to a multiple of 4 divided by the
        /// element size, so the packed result is always a whole number of 4-byte groups. Example:
        /// 1,2,3,4,5 as byte gives 5 entries, 5 % 4 is 1, so 3 zeros are added for 8.
        /// </summary>
        private T[] GetArray<T>(string text) where T: struct
        {
            List<T> list = new List<T>();
            foreach (string item in text.Split(new char[] { ',' }))
            {
                T value = default(T);
                try
                {
                    // Convert.ChangeType parses with the target type's number parser, which
                    // accepts the leading space left by ', ' separators.
                    value = (T) Convert.ChangeType(item, typeof(T));
                }
                catch
                {
                }
                list.Add(value);
            }
            int perGroup = 4 / Marshal.SizeOf(Activator.CreateInstance<T>());
            int padding = list.Count % perGroup;
            if (padding != 0)
            {
                padding = perGroup - padding;
            }
            for (int i = 0; i < padding; i++)
            {
                list.Add(default(T));
            }
            return list.ToArray();
        }

        private void InitializeComponent()
        {
            this.groupBoxName = new GroupBox();
            this.textBoxEdit = new TextBox();
            this.radioButtonDWord = new RadioButton();
            this.radioButtonWord = new RadioButton();
            this.radioButtonByte = new RadioButton();
            this.checkBoxSign = new CheckBox();
            this.groupBoxName.SuspendLayout();
            base.SuspendLayout();
            this.groupBoxName.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBoxName.Controls.Add(this.checkBoxSign);
            this.groupBoxName.Controls.Add(this.textBoxEdit);
            this.groupBoxName.Controls.Add(this.radioButtonDWord);
            this.groupBoxName.Controls.Add(this.radioButtonWord);
            this.groupBoxName.Controls.Add(this.radioButtonByte);
            this.groupBoxName.Location = new System.Drawing.Point(3, 3);
            this.groupBoxName.Name = "groupBoxName";
            this.groupBoxName.Size = new System.Drawing.Size(0x196, 0x90);
            this.groupBoxName.TabIndex = 0;
            this.groupBoxName.TabStop = false;
            this.groupBoxName.Text = "groupBox1";
            this.textBoxEdit.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxEdit.Location = new System.Drawing.Point(7, 0x2c);
            this.textBoxEdit.Multiline = true;
            this.textBoxEdit.Name = "textBoxEdit";
            this.textBoxEdit.Size = new System.Drawing.Size(0x189, 0x5e);
            this.textBoxEdit.TabIndex = 1;
            this.radioButtonDWord.AutoSize = true;
            this.radioButtonDWord.Location = new System.Drawing.Point(0xd1, 0x15);
            this.radioButtonDWord.Name = "radioButtonDWord";
            this.radioButtonDWord.Size = new System.Drawing.Size(0x5f, 0x10);
            this.radioButtonDWord.TabIndex = 0;
            this.radioButtonDWord.TabStop = true;
            this.radioButtonDWord.Text = "radioButton1";
            this.radioButtonDWord.UseVisualStyleBackColor = true;
            this.radioButtonWord.AutoSize = true;
            this.radioButtonWord.Location = new System.Drawing.Point(0x6c, 0x15);
            this.radioButtonWord.Name = "radioButtonWord";
            this.radioButtonWord.Size = new System.Drawing.Size(0x5f, 0x10);
            this.radioButtonWord.TabIndex = 0;
            this.radioButtonWord.TabStop = true;
            this.radioButtonWord.Text = "radioButton1";
            this.radioButtonWord.UseVisualStyleBackColor = true;
            this.radioButtonWord.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            this.radioButtonByte.AutoSize = true;
            this.radioButtonByte.Location = new System.Drawing.Point(7, 0x15);
            this.radioButtonByte.Name = "radioButtonByte";
            this.radioButtonByte.Size = new System.Drawing.Size(0x5f, 0x10);
            this.radioButtonByte.TabIndex = 0;
            this.radioButtonByte.TabStop = true;
            this.radioButtonByte.Text = "radioButton1";
            this.radioButtonByte.UseVisualStyleBackColor = true;
            this.radioButtonByte.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            this.checkBoxSign.AutoSize = true;
            this.checkBoxSign.Location = new System.Drawing.Point(0x137, 0x16);
            this.checkBoxSign.Name = "checkBoxSign";
            this.checkBoxSign.Size = new System.Drawing.Size(0x4e, 0x10);
            this.checkBoxSign.TabIndex = 2;
            this.checkBoxSign.Text = "checkBox1";
            this.checkBoxSign.UseVisualStyleBackColor = true;
            this.checkBoxSign.CheckedChanged += new EventHandler(this.checkBoxSign_CheckedChanged);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.groupBoxName);
            base.Name = "IndexEdit";
            base.Size = new System.Drawing.Size(0x19c, 150);
            this.groupBoxName.ResumeLayout(false);
            this.groupBoxName.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Attached only to Byte and Word; choosing DWord unchecks one of them, so this still runs.
        /// </summary>
        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.ButtonChange();
        }

        /// <summary>
        /// Packs the parsed values into bytes, low byte first. Example: sWord -2 is 0xFFFE and
        /// becomes FE, FF; sDWord 0x12345678 becomes 78, 56, 34, 12. Signed bytes are stored by bit
        /// pattern, so -1 becomes 255. With type Null no case matches and Buff is left unchanged.
        /// </summary>
        private void TransText()
        {
            switch (this.m_type)
            {
                case DisplayType.sByte:
                {
                    byte[] buffer = new byte[this.GetArray<sbyte>(this.textBoxEdit.Text).Length];
                    for (int i = 0; i < buffer.Length; i++)
                    {
                        buffer[i] = (byte) this.GetArray<sbyte>(this.textBoxEdit.Text)[i];
                    }
                    this.m_index.Buff = buffer;
                    break;
                }
                case DisplayType.Byte:
                    this.m_index.Buff = this.GetArray<byte>(this.textBoxEdit.Text);
                    break;

                case DisplayType.sWord:
                {
                    byte[] buffer = new byte[this.GetArray<short>(this.textBoxEdit.Text).Length * 2];
                    for (int i = 0; i < this.GetArray<short>(this.textBoxEdit.Text).Length; i++)
                    {
                        buffer[i * 2] = (byte) this.GetArray<short>(this.textBoxEdit.Text)[i];
                        buffer[(i * 2) + 1] = (byte) (this.GetArray<short>(this.textBoxEdit.Text)[i] >> 8);
                    }
                    this.m_index.Buff = buffer;
                    break;
                }
                case DisplayType.Word:
                {
                    byte[] buffer = new byte[this.GetArray<ushort>(this.textBoxEdit.Text).Length * 2];
                    for (int i = 0; i < this.GetArray<ushort>(this.textBoxEdit.Text).Length; i++)
                    {
                        buffer[i * 2] = (byte) this.GetArray<ushort>(this.textBoxEdit.Text)[i];
                        buffer[(i * 2) + 1] = (byte) (this.GetArray<ushort>(this.textBoxEdit.Text)[i] >> 8);
                    }
                    this.m_index.Buff = buffer;
                    break;
                }
                case DisplayType.sDWord:
                {
                    byte[] buffer = new byte[this.GetArray<int>(this.textBoxEdit.Text).Length * 4];
                    for (int i = 0; i < this.GetArray<int>(this.textBoxEdit.Text).Length; i++)
                    {
                        buffer[i * 4] = (byte) this.GetArray<int>(this.textBoxEdit.Text)[i];
                        buffer[(i * 4) + 1] = (byte) (this.GetArray<int>(this.textBoxEdit.Text)[i] >> 8);
                        buffer[(i * 4) + 2] = (byte) (this.GetArray<int>(this.textBoxEdit.Text)[i] >> 0x10);
                        buffer[(i * 4) + 3] = (byte) (this.GetArray<int>(this.textBoxEdit.Text)[i] >> 0x18);
                    }
                    this.m_index.Buff = buffer;
                    break;
                }
                case DisplayType.DWord:
                {
                    byte[] buffer = new byte[this.GetArray<uint>(this.textBoxEdit.Text).Length * 4];
                    for (int i = 0; i < this.GetArray<uint>(this.textBoxEdit.Text).Length; i++)
                    {
                        buffer[i * 4] = (byte) this.GetArray<uint>(this.textBoxEdit.Text)[i];
                        buffer[(i * 4) + 1] = (byte) (this.GetArray<uint>(this.textBoxEdit.Text)[i] >> 8);
                        buffer[(i * 4) + 2] = (byte) (this.GetArray<uint>(this.textBoxEdit.Text)[i] >> 0x10);
                        buffer[(i * 4) + 3] = (byte) (this.GetArray<uint>(this.textBoxEdit.Text)[i] >> 0x18);
                    }
                    this.m_index.Buff = buffer;
                    break;
                }
            }
        }

        /// <summary>
        /// Re-rendering after packing shows the normalized list, with failed entries as 0 and the
        /// padding zeros appended. The file is flagged as changed on every focus loss.
        /// </summary>
        private void textBoxEdit_LostFocus(object sender, EventArgs e)
        {
            this.TransText();
            this.UpdateText();
            Config.FileChange();
        }

        /// <summary>
        /// Reverses TransText: each group of 1, 2 or 4 bytes is combined low byte first and printed
        /// with ', ' between values, the last one added after the loop so there is no trailing
        /// separator. Example: bytes FE FF read as 254 + 255*256 = 65534 for Word and -2 for sWord.
        /// Bytes past the last whole group are not shown.
        /// </summary>
        private void UpdateText()
        {
            int index;
            string text = "";
            switch (this.m_type)
            {
                case DisplayType.sByte:
                    for (index = 0; index < (this.m_index.Buff.Length - 1); index++)
                    {
                        text = text + ((sbyte) this.m_index.Buff[index]).ToString() + ", ";
                    }
                    text = text + ((sbyte) this.m_index.Buff[index]).ToString();
                    break;

                case DisplayType.Byte:
                    for (index = 0; index < (this.m_index.Buff.Length - 1); index++)
                    {
                        text = text + this.m_index.Buff[index].ToString() + ", ";
                    }
                    text = text + this.m_index.Buff[index].ToString();
                    break;

                case DisplayType.sWord:
                    for (index = 0; index < ((this.m_index.Buff.Length / 2) - 1); index++)
                    {
                        text = text + ((short) (this.m_index.Buff[index * 2] + (this.m_index.Buff[(index * 2) + 1] * 0x100))).ToString() + ", ";
                    }
                    text = text + ((short) (this.m_index.Buff[index * 2] + (this.m_index.Buff[(index * 2) + 1] * 0x100))).ToString();
                    break;

                case DisplayType.Word:
                    for (index = 0; index < ((this.m_index.Buff.Length / 2) - 1); index++)
                    {
                        text = text + ((ushort) (this.m_index.Buff[index * 2] + (this.m_index.Buff[(index * 2) + 1] * 0x100))).ToString() + ", ";
                    }
                    text = text + ((ushort) (this.m_index.Buff[index * 2] + (this.m_index.Buff[(index * 2) + 1] * 0x100))).ToString();
                    break;

                case DisplayType.sDWord:
                    for (index = 0; index < ((this.m_index.Buff.Length / 4) - 1); index++)
                    {
                        // Int arithmetic makes a top byte of 0x80 or more give a negative sum,
                        // which is the signed reading.
                        text = text + (this.m_index.Buff[index * 4] + (this.m_index.Buff[(index * 4) + 1] << 8) + (this.m_index.Buff[(index * 4) + 2] << 0x10) + (this.m_index.Buff[(index * 4) + 3] << 0x18)).ToString() + ", ";
                    }
                    text = text + (this.m_index.Buff[index * 4] + (this.m_index.Buff[(index * 4) + 1] << 8) + (this.m_index.Buff[(index * 4) + 2] << 0x10) + (this.m_index.Buff[(index * 4) + 3] << 0x18)).ToString();
                    break;

                case DisplayType.DWord:
                    for (index = 0; index < ((this.m_index.Buff.Length / 4) - 1); index++)
                    {
                        // The uint casts keep the sum unsigned, so FF FF FF FF prints as
                        // 4294967295.
                        text = text + (this.m_index.Buff[index * 4] + ((uint) this.m_index.Buff[(index * 4) + 1] << 8) + ((uint) this.m_index.Buff[(index * 4) + 2] << 0x10) + ((uint) this.m_index.Buff[(index * 4) + 3] << 0x18)).ToString() + ", ";
                    }
                    text = text + (this.m_index.Buff[index * 4] + ((uint) this.m_index.Buff[(index * 4) + 1] << 8) + ((uint) this.m_index.Buff[(index * 4) + 2] << 0x10) + ((uint) this.m_index.Buff[(index * 4) + 3] << 0x18)).ToString();
                    break;
            }
            this.textBoxEdit.Text = text;
        }

        /// <summary>
        /// Pairs each unsigned width with its signed form one step later. ButtonChange never
        /// produces Null; it only marks that nothing has been rendered yet.
        /// </summary>
        private enum DisplayType
        {
            Null,
            Byte,
            sByte,
            Word,
            sWord,
            DWord,
            sDWord
        }
    }
}
