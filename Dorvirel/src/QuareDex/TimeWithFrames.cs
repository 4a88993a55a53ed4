/*
 * Holds an hours:minutes:seconds:frames time code tied to a frame rate, with an optional
 * drop-frame labelling at 23.97, 29.97 and 59.94, and converts it to a running frame count and to
 * and from 90000-per-second timestamps. The Minute, Second and Frame setters clamp their input. In
 * drop-frame mode they turn frames 0 and 1 into 2 at second 0 of minutes not divisible by ten. A
 * setter raises Change when its value differs, unless suppressChange is set. The PTS setter sets
 * that flag while it assigns several fields and then raises a single event, and
 * ConvertDropFrameNonDropFrame raises none on its target.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Serialization;

namespace QuareDex
{
  public class TimeWithFrames
  {
    private byte hour;

    private byte minute;

    private byte second;

    private byte frame;

    /// <summary>
    /// Selects the highest frame index through MaxFrameFor and, at 23.97, 29.97 and 59.94, whether
    /// the drop-frame rules can apply.
    /// </summary>
    private FrameRate frameRate;

    /// <summary>
    /// False means drop-frame labelling is used at the three fractional rates; true makes every
    /// rate count frames straight.
    /// </summary>
    private bool nonDropFrame;

    /// <summary>
    /// Backing delegate for the Change event; the accessors update it through compare-exchange and
    /// the setters read it directly before raising.
    /// </summary>
    private EventHandler change;

    /// <summary>
    /// While true, setters update fields without raising Change; batch operations save the previous
    /// value and restore it in a finally block.
    /// </summary>
    private bool suppressChange;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TimeWithFrames()
    {
      this.hour = 0;
      this.minute = 0;
      this.second = 0;
      this.frame = 0;
      this.frameRate = FrameRate.fr23_97;
      this.nonDropFrame = false;
      this.suppressChange = false;
    }

    public byte Hour
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.hour;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Hour has no upper bound here; only a differing value raises Change.
        if ((int)this.hour != (int)value)
        {
          this.hour = value;
                    if (!this.suppressChange && this.change != null) this.change((object)this, EventArgs.Empty);
                }
      }
    }

    public byte Minute
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.minute;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Values above 59 are clamped, so setting 75 stores 59.
        byte num = Math.Min(value, (byte)59);
        if ((int)this.minute != (int)num)
        {
          this.minute = num;
          // Entering second 0 of a minute not divisible by ten in drop-frame mode turns frame 0 or
          // 1 into 2, e.g. moving 00:00:00;00 to minute 1 yields 00:01:00;02.
          if (!this.nonDropFrame && (this.frameRate == FrameRate.fr23_97 || this.frameRate == FrameRate.fr29_97 || this.frameRate == FrameRate.fr59_94) && (int) this.second == 0 && (int)this.minute % 10 != 0 && (this.frame == (byte) 0 || (int) this.frame == 1))
            this.frame = (byte) 2;
          if (!this.suppressChange && this.change != null) this.change((object)this, EventArgs.Empty);
        }
      }
    }

    public byte Second
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.second;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        byte num = Math.Min(value, (byte)59);
        if ((int)this.second != (int)num)
        {
          this.second = num;
          // Same drop-frame adjustment as the Minute setter, triggered when the second becomes 0.
          if (!this.nonDropFrame && (this.frameRate == FrameRate.fr23_97 || this.frameRate == FrameRate.fr29_97 || this.frameRate == FrameRate.fr59_94) && (int) this.second == 0 && ((int)this.minute % 10 != 0 && this.frame == (byte) 0 || (int)this.minute % 10 != 0 && (int) this.frame == 1))
            this.frame = (byte) 2;
          if (!this.suppressChange && this.change != null) this.change((object)this, EventArgs.Empty);
        }
      }
    }

    public byte Frame
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.frame;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Clamps to the highest index for the current rate, e.g. 40 at fr25 becomes 24, then
        // applies the drop-frame rule, so 0 or 1 at 00:01:00 becomes 2 while 00:10:00 keeps 0.
        byte num = Math.Min(value, this.MaxFrame());
        if (!this.nonDropFrame && (this.frameRate == FrameRate.fr23_97 || this.frameRate == FrameRate.fr29_97 || this.frameRate == FrameRate.fr59_94) && ((int) this.second == 0 && (int)this.minute % 10 != 0) && (num == (byte) 0 || (int) num == 1))
          num = (byte) 2;
        if ((int)this.frame != (int)num)
        {
          this.frame = num;
                      if (!this.suppressChange && this.change != null) this.change((object)this, EventArgs.Empty);
                  }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
      // Joins the four fields, each formatted with a pattern string, with three separator strings
      // between them; all seven strings come from Dlgcjtlr8 by index.
      string[] strArray1 = new string[7];
      strArray1[0] = this.hour.ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(3868));
      strArray1[1] = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(3876);
      strArray1[2] = this.minute.ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(3882));
      strArray1[3] = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(3890);
      strArray1[4] = this.second.ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(3896));
      strArray1[5] = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(3904);
      strArray1[6] = this.frame.ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(3910));
      return string.Concat(strArray1);
    }

    [Browsable(false)]
    [XmlIgnore]
    public FrameRate FrameRate
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // A rate change re-clamps the frame to the new maximum and re-applies the drop-frame rule;
        // Change is raised for any rate change, even when the frame is kept.
        if (this.frameRate != value)
        {
          this.frameRate = value;
          byte num = Math.Min(this.frame, this.MaxFrame());
          if (!this.nonDropFrame && (this.frameRate == FrameRate.fr23_97 || this.frameRate == FrameRate.fr29_97 || this.frameRate == FrameRate.fr59_94) && ((int) this.second == 0 && (int)this.minute % 10 != 0) && (num == (byte) 0 || (int) num == 1))
            num = (byte) 2;
          if ((int)this.frame != (int)num)
            this.frame = num;
          if (!this.suppressChange && this.change != null) this.change((object)this, EventArgs.Empty);
                }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private byte MaxFrameFor(FrameRate value)
    {
      // Returns the highest frame index, one less than the nominal frames per second; 23.97 uses
      // the same 24 labels as 24, and any rate not listed throws.
      switch (value)
      {
        case FrameRate.fr23_97:
        case FrameRate.fr24:
          return (byte) 23;
        case FrameRate.fr25:
          return (byte) 24;
        case FrameRate.fr29_97:
          return (byte) 29;
        case FrameRate.fr50:
          return (byte) 49;
        case FrameRate.fr59_94:
          return (byte) 59;
        default:
          throw new Exception(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(3918));
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private byte MaxFrame()
    {
      return this.MaxFrameFor(this.frameRate);
    }

    [XmlIgnore]
    [Browsable(false)]
    public bool NonDropFrame
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Switching into drop-frame can move a frame 0 or 1 at a dropped position to 2; Change is
        // raised only when that frame adjustment happens, not for the flag alone.
        if (this.nonDropFrame != value)
        {
          this.nonDropFrame = value;
          byte num = Math.Min(this.frame, this.MaxFrame());
          if (!this.nonDropFrame && (this.frameRate == FrameRate.fr23_97 || this.frameRate == FrameRate.fr29_97 || this.frameRate == FrameRate.fr59_94) && ((int) this.second == 0 && (int)this.minute % 10 != 0) && (num == (byte) 0 || (int) num == 1))
            num = (byte) 2;
          if ((int)this.frame != (int)num)
          {
            this.frame = num;
                        if (!this.suppressChange && this.change != null) this.change((object)this, EventArgs.Empty);
                    }
        }
      }
    }

    [DisplayName("Full frames")]
    public int FullFrames
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // num1 is the nominal frames per second and num2 the elapsed whole seconds.
        int num1 = this.MaxFrame() + 1;
        int num2 = ((int) this.hour * 60 + (int) this.minute) * 60 + (int) this.second;
        int num3;
        // Straight count for non-drop mode or for rates without a drop-frame form.
        if (this.nonDropFrame || this.frameRate != FrameRate.fr23_97 && this.frameRate != FrameRate.fr29_97 && this.frameRate != FrameRate.fr59_94)
        {
          num3 = num2 * num1 + (int) this.frame;
        }
        else
        {
          int num4 = num2 * num1 + (int) this.frame;
          // num5 counts total minutes, and each minute except every tenth skipped two labels;
          // 00:01:00;02 at 29.97 gives 60*30+2 - (1-0)*2 = 1800.
          int num5 = (int) this.hour * 60 + (int) this.minute;
          num3 = num4 - (num5 - num5 / 10) * 2;
        }
        return num3;
      }
    }

    [ReadOnly(true)]
    [XmlIgnore]
    public long PTS
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // Converts the frame count to 90000-per-second ticks, and a fractional-rate frame lasts
        // 1001/1000 of its nominal period; 1800 frames at 29.97 give 1800*3003 = 5405400.
        switch (this.frameRate)
        {
          case FrameRate.fr23_97:
            return (long) this.FullFrames * 90000L * 1001L / 24000L;
          case FrameRate.fr24:
            return (long) this.FullFrames * 90000L / 24L;
          case FrameRate.fr25:
            return (long) this.FullFrames * 90000L / 25L;
          case FrameRate.fr29_97:
            return (long) this.FullFrames * 90000L * 1001L / 30000L;
          case FrameRate.fr50:
            return (long) this.FullFrames * 90000L / 50L;
          case FrameRate.fr59_94:
            return (long) this.FullFrames * 90000L * 1001L / 60000L;
          default:
            throw new Exception(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(3958));
        }
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Negative input is treated as 0.
        if (value < 0L)
          value = 0L;
        long num1 = 0;
        switch (this.frameRate)
        {
          // Each divisor is the ticks per frame the getter uses (90000*1001/24000 = 3753.75, and
          // so on); Math.Ceiling rounds a timestamp that falls between frames up to the next
          // frame.
          case FrameRate.fr23_97:
            num1 = (long) Math.Ceiling((double) value / 3753.75);
            break;
          case FrameRate.fr24:
            num1 = (long) Math.Ceiling((double) value / 3750.0);
            break;
          case FrameRate.fr25:
            num1 = (long) Math.Ceiling((double) value / 3600.0);
            break;
          case FrameRate.fr29_97:
            num1 = (long) Math.Ceiling((double) value / 3003.0);
            break;
          case FrameRate.fr50:
            num1 = (long) Math.Ceiling((double) value / 1800.0);
            break;
          case FrameRate.fr59_94:
            num1 = (long) Math.Ceiling((double) value / 1501.5);
            break;
          default:
            throw new Exception(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(3998));
        }
        // Saves the caller's suppression state so an outer batch keeps it, then silences the field
        // setters so the several assignments below raise nothing.
        bool initializing = this.suppressChange;
        this.suppressChange = true;
        try
        {
          int num3 = this.MaxFrame() + 1;
          if (!this.nonDropFrame && (this.frameRate == FrameRate.fr23_97 || this.frameRate == FrameRate.fr29_97 || this.frameRate == FrameRate.fr59_94))
          {
            // num4 is the frames per ten minutes in drop-frame mode (30*600-18 = 17982 at 29.97,
            // since nine of ten minutes lose two labels) and num5 the frames per hour; fields are
            // set hour to frame so the Frame setter writes last.
            int num4 = num3 * 600 - 18;
            int num5 = num4 * 6;
            this.Hour = (byte) (num1 / (long) num5);
            long num6 = num1 % (long) num5;
            this.Minute = (byte) (num6 / (long) num4 * 10L);
            long num7 = num6 % (long) num4;
            // In a ten-minute block the first minute has num3*60 frames and later ones num3*60-2,
            // and subtracting 2 aligns them. Tracing 1800 frames at 29.97: num7 = 1800, minute +=
            // 1798/1798 = 1, num8 = 0, second = 2/30 = 0 and frame = 2, giving 00:01:00;02. For
            // num7 of 0 or 1, truncating division gives minute 0 and a negative num8 that adds
            // back to frame 0 or 1.
            this.Minute += (byte) ((num7 - 2L) / (long) (num3 * 60 - 2));
            long num8 = (int) ((num7 - 2L) % (long) (num3 * 60 - 2));
            this.Second = (byte) ((num8 + 2L) / (long) num3);
            long num9 = (int) ((num8 + 2L) % (long) num3);
            this.Frame = (byte) num9;
          }
          else
          {
            // Plain base-num3 then base-60 split; the drop-frame adjustment in Minute and Second
            // cannot trigger in this branch.
            this.Frame = (byte) (num1 % (long) num3);
            long num10 = num1 / (long) num3;
            this.Second = (byte) (num10 % 60L);
            long num11 = num10 / 60L;
            this.Minute = (byte) (num11 % 60L);
            long num12 = num11 / 60L;
            this.Hour = (byte) num12;
          }
        }
        finally
        {
          this.suppressChange = initializing;
                }
        // One Change covers the whole update, unless the caller had suppression on.
        if (this.suppressChange || this.change == null)
          return;
        this.change((object)this, EventArgs.Empty);
      }
    }

    public event EventHandler Change
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        // Lock-free subscribe: the combine is retried if another thread replaced the delegate
        // between the read and the compare-exchange.
        EventHandler eventHandler1 = this.change;
        EventHandler eventHandler2;
        do
        {
          eventHandler2 = eventHandler1;
          EventHandler eventHandler3 = (EventHandler) Delegate.Combine((Delegate) eventHandler2, (Delegate) value);
          eventHandler1 = Interlocked.CompareExchange<EventHandler>(ref this.change, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        // Same retry loop for unsubscribing.
        EventHandler eventHandler1 = this.change;
        EventHandler eventHandler2;
        do
        {
          eventHandler2 = eventHandler1;
          EventHandler eventHandler3 = (EventHandler) Delegate.Remove((Delegate) eventHandler2, (Delegate) value);
          eventHandler1 = Interlocked.CompareExchange<EventHandler>(ref this.change, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ConvertDropFrameNonDropFrame(TimeWithFrames value)
    {
      // Writes into value the same frame count labelled in the opposite mode at this rate; value's
      // events stay suppressed throughout and its earlier suppression state is restored
      // afterwards.
      bool flag = value.suppressChange;
      value.suppressChange = true;
      try
      {
        value.FrameRate = this.frameRate;
        value.NonDropFrame = !this.nonDropFrame;
        int num1 = this.MaxFrame() + 1;
        int num2 = this.FullFrames;
        // When this is drop-frame (so value is non-drop) or the rate has no drop-frame form, the
        // count is split straight; this 00:01:00;02 drop-frame at 29.97 has 1800 frames and
        // becomes 00:01:00:00. Otherwise value is drop-frame.
        if (!this.nonDropFrame || this.frameRate != FrameRate.fr23_97 && this.frameRate != FrameRate.fr29_97 && this.frameRate != FrameRate.fr59_94)
        {
          value.Frame = (byte) (num2 % num1);
          int num3 = num2 / num1;
          value.Second = (byte) (num3 % 60);
          int num4 = num3 / 60;
          value.Minute = (byte) (num4 % 60);
          int num5 = num4 / 60;
          value.Hour = (byte) num5;
        }
        else
        {
          // Same drop-frame split as the PTS setter, done in int arithmetic.
          int num3 = num1 * 600 - 18;
          int num4 = num3 * 6;
          value.Hour = (byte) (num2 / num4);
          int num5 = num2 % num4;
          value.Minute = (byte) (num5 / num3 * 10);
          int num6 = num5 % num3;
          value.Minute += (byte) ((num6 - 2) / (num1 * 60 - 2));
          int num7 = (int) ((num6 - 2) % (num1 * 60 - 2));
          value.Second = (byte) ((num7 + 2) / num1);
          int num8 = (int) ((num7 + 2) % num1);
          value.Frame = (byte) num8;
        }
      }
      finally
      {
        value.suppressChange = flag;
            }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Compare(TimeWithFrames value)
    {
      // Compares field by field, including rate and mode, so the same instant labelled in
      // drop-frame and non-drop form compares unequal.
      return this.frameRate == value.frameRate && this.nonDropFrame == value.nonDropFrame && (int) this.hour == (int) value.hour && (int) this.minute == (int) value.minute && (int) this.second == (int) value.second && (int) this.frame == (int) value.frame;
        }
  }
}
