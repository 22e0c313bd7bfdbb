/*
 * Tests the serial link of ClassManage against a device script run with python3 on a pty at
 * m_link, whose output file m_out is compared with what was sent. The constructor waits for the
 * link to exist, starts ClassManage on it, and waits for the device's "Cube ready" text. Dispose
 * stops the manager, removes the files, kills the process and resets the UTF-8 setting. Text shows
 * in m_char, data frames in m_data and update progress in m_bar. Wait keeps pumping messages,
 * because reading relies on a WinForms timer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DebugTool;
using Xunit;

// 通过 ClassManage 和设备替身（stubs/cube_device.py，pty）测串口
public class SerialTests : IDisposable
{
    /// <summary>
    /// The process id in the link path keeps separate test runs from sharing one pty path.
    /// </summary>
    private string m_link = "/tmp/cube_test" + Process.GetCurrentProcess().Id;
    private string m_out = Path.GetTempFileName();
    private Process m_device;
    private Form m_form = new Form();
    private TextBox m_data = new TextBox();
    private TextBox m_char = new TextBox();
    private ProgressBar m_bar = new ProgressBar();
    private ClassManage m_manage;

    public SerialTests()
    {
        // The script path is resolved four directories above the test binaries.
        string device = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/cube_device.py");
        m_device = Process.Start(new ProcessStartInfo("python3", device + " " + m_link + " -o " + m_out) { UseShellExecute = false });
        m_data.Multiline = m_char.Multiline = true;
        m_form.Controls.AddRange(new Control[] { m_data, m_char, m_bar });
        m_form.Show();
        m_manage = new ClassManage(m_data, m_char, m_bar);
        string info = "";
        Assert.True(Wait(() => File.Exists(m_link)));
        Assert.True(m_manage.Start(m_link, 0, ref info));
        Assert.True(Wait(() => m_char.Text.Contains("Cube ready")));
    }

    public void Dispose()
    {
        m_manage.Stop(false);
        m_manage.Stop(true);
        m_form.Dispose();
        File.Delete(m_link);
        m_device.Kill();
        File.Delete(m_out);
        // IsUseUtf_8 is static, so without this reset a test that set it would change how later
        // tests decode text.
        ClassConfig.IsUseUtf_8 = false;
    }

    // 等条件成立，期间处理消息（串口读取靠 WinForms 定时器）
    private static bool Wait(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        // Polls every 10 ms for up to 15 seconds, then checks once more so a condition met on the
        // last pass still counts.
        while (!done() && watch.ElapsedMilliseconds < 15000)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return done();
    }

    // 记录以空格分开：16 字节一行的，和 32 字节一行的
    [Theory]
    [InlineData(":020000040800F2 :10000000000102030405060708090A0B0C0D0E0F78 :10001000101112131415161718191A1B1C1D1E1F68"
        + " :020000040801F1 :10FFF000F0F1F2F3F4F5F6F7F8F9FAFBFCFDFEFF89 :00000001FF")]
    [InlineData(":020000040800F2 :20010000000102030405060708090A0B0C0D0E0F101112131415161718191A1B1C1D1E1FEF"
        + " :20012000202122232425262728292A2B2C2D2E2F303132333435363738393A3B3C3D3E3FCF :00000001FF")]
    public void UpdateSendsEveryRecordOnceAndFillsTheBar(string records)
    {
        string hex = Path.GetTempFileName();
        // Each record becomes one line of a temporary file, and ButtonFunction starts sending it.
        // The update ends once IsUpdate is false and m_out has content. The bar must then read
        // 100, and the device must have received every line once, in the same order.
        File.WriteAllLines(hex, records.Split(' '));
        m_manage.ButtonFunction(hex);
        Assert.True(m_manage.IsUpdate());
        Assert.True(Wait(() => !m_manage.IsUpdate() && File.ReadAllText(m_out) != ""));
        Assert.Equal(100, m_bar.Value);
        Assert.Equal(File.ReadAllLines(hex), File.ReadAllLines(m_out));
        File.Delete(hex);
    }

    [Fact]
    public void TextAndFramesAreShownButNotAFrameWithABadChecksum()
    {
        m_manage.SendChar("hello");
        Assert.True(Wait(() => m_char.Text.Contains("OK hello")));
        m_manage.SendChar("gb");
        Assert.True(Wait(() => m_char.Text.Contains("立方体你好")));
        ClassConfig.IsUseUtf_8 = true;
        m_manage.SendChar("utf8");
        Assert.True(Wait(() => m_char.Text.Contains("中文测试\r\n立方体你好")));

        // The device answers "bad" with a frame whose checksum fails. Only the later frame 01 02
        // 0A may be shown, so m_data must hold exactly that one line.
        m_manage.SendChar("bad");
        m_manage.SendData(new byte[] { 0x01, 0x02, 0x0A }, 3);
        Assert.True(Wait(() => m_data.Text.Contains("DATA: 01 02 0A")));
        Assert.Equal("DATA: 01 02 0A \r\n", m_data.Text);
    }
}
