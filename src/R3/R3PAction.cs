/*
 * Models the actions the device can be set to: each R3PAction subclass reports a fixed actionID
 * and packs its settings into one uint through getParameter. The UI type editor lets a property
 * grid swap the action. It lists every R3PAction subclass in that assembly and creates the chosen
 * one through its uint constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace R3
{
	#region actions

	public static class R3PActionGenerator
	{
	}

	public class R3PActionUITypeEditor : System.Drawing.Design.UITypeEditor
	{
		private IWindowsFormsEditorService _editorService;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public static List<Type> FindAllDerivedTypes<T>()
		{
			return FindAllDerivedTypes<T>(Assembly.GetAssembly(typeof(T)));
		}

		/// <summary>
		/// Returns every type in the assembly assignable to T except T itself, indirect subclasses
		/// included.
		/// </summary>
		public static List<Type> FindAllDerivedTypes<T>(Assembly assembly)
		{
			var derivedType = typeof(T);

			return assembly
				.GetTypes()
				.Where(t =>
					t != derivedType &&
					derivedType.IsAssignableFrom(t)
					).ToList();

		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			_editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			ListBox _listBox = new ListBox();

			_listBox.SelectionMode = SelectionMode.One;
			_listBox.SelectedValueChanged += OnListBoxSelectedValueChanged;

			var actions = FindAllDerivedTypes<R3PAction>();

			foreach (var action in actions)
				_listBox.Items.Add(action);

			// DropDownControl blocks until the drop-down closes, which the selection handler
			// triggers; closing without a choice returns the old value unchanged.
			_editorService.DropDownControl(_listBox);

			if (_listBox.SelectedItem == null)
				return base.EditValue(context, provider, value); // don't change 

			// Each listed type needs a public constructor taking one uint, or CreateInstance
			// throws; zero is passed.
			return Activator.CreateInstance((Type)_listBox.SelectedItem, (uint)0);
		}

		private void OnListBoxSelectedValueChanged(object sender, EventArgs e)
		{
			_editorService.CloseDropDown();
		}
	}

	[TypeConverter(typeof(ExpandableObjectConverter)), Editor(typeof(R3PActionUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
	public class R3PAction
	{
		public virtual uint getParameter()
		{
			return 0;
		}

		public virtual int actionID
		{
			get
			{
				return 0;
			}
		}
	}

	public class R3PStart : R3PAction
	{
		public bool StartOnlyFromReady { get; set; }

		public override int actionID
		{
			get
			{
				return 1;
			}
		}

		public override uint getParameter()
		{
			return (uint)(this.StartOnlyFromReady ? 1 : 0);
		}

		public R3PStart(uint parameter)
		{
		}
	}

	public class R3PStop : R3PAction
	{
		public TimeSpan TimeUntilAutoReset { get; set; }

		public override int actionID
		{
			get
			{
				return 2;
			}
		}

		public override uint getParameter()
		{
			// Only whole seconds from 0 to 255 fit, so 300 s is sent as 300 & 255 = 44.
			return (uint)((int)TimeUntilAutoReset.TotalSeconds & 255);
		}

		public R3PStop(uint parameter)
		{
		}
	}

	public class R3PReset : R3PAction
	{
		public override int actionID { get { return 3; } }

		public R3PReset(uint parameter)
		{
		}
	}

	public class R3PSplit : R3PAction
	{
		public int SplitID { get; set; }

		public override int actionID
		{
			get
			{
				return 4;
			}
		}

		public override uint getParameter()
		{
			return (uint)this.SplitID;
		}

		public R3PSplit(uint parameter)
		{
		}
	}

	public class R3PStartStop : R3PAction
	{
		public bool StartOnlyFromReady { get; set; }

		public TimeSpan TimeUntilAutoReset { get; set; }

		public override int actionID
		{
			get
			{
				return 5;
			}
		}

		public override uint getParameter()
		{
			// Bit 0 holds the start flag and bits 8–15 the auto-reset seconds; e.g. true and 90 s
			// give 1 + 256·90 = 23041.
			return (uint)((this.StartOnlyFromReady ? 1 : 0) + 256 * ((int)TimeUntilAutoReset.TotalSeconds & 255));
		}

		public R3PStartStop(uint parameter)
		{
		}
	}

	public class R3PStopReset : R3PAction
	{
		public TimeSpan TimeUntilAutoReset { get; set; }

		public override int actionID
		{
			get
			{
				return 6;
			}
		}

		public override uint getParameter()
		{
			return (uint)((int)TimeUntilAutoReset.TotalSeconds & 255);
		}

		public R3PStopReset(uint parameter)
		{
		}
	}

	public class R3PStartReset : R3PAction
	{
		public bool StartOnlyFromReady { get; set; }

		public override int actionID
		{
			get
			{
				return 7;
			}
		}

		public override uint getParameter()
		{
			return (uint)(this.StartOnlyFromReady ? 1 : 0);
		}

		public R3PStartReset(uint parameter)
		{
		}
	}

	public class R3PSplitsWithStart : R3PAction
	{
		public int IntermediateLapsCount { get; set; }

		public int SplitID { get; set; }

		public bool StartOnlyFromReady { get; set; }

		public TimeSpan TimeUntilAutoReset { get; set; }

		public override int actionID
		{
			get
			{
				return 8;
			}
		}

		public override uint getParameter()
		{
			// From the low byte up: laps, SplitID, auto-reset seconds, start flag; e.g. 3 laps,
			// split 2, 10 s and true give 3 + 512 + 655360 + 16777216 = 17433091. Laps and SplitID
			// are not masked, so each must stay within 0–255 to keep out of the next byte.
			return (uint)(this.IntermediateLapsCount + 256 * this.SplitID + 65536 * ((int)TimeUntilAutoReset.TotalSeconds & 255)) + (uint)(16777216 * (this.StartOnlyFromReady ? 1 : 0));
		}

		public R3PSplitsWithStart(uint parameter)
		{
		}
	}

	public class R3PSplitsWithoutStart : R3PAction
	{
		public int IntermediateLapsCount { get; set; }

		public int SplitID { get; set; }

		public TimeSpan TimeUntilAutoReset { get; set; }

		public override int actionID
		{
			get
			{
				return 9;
			}
		}

		public override uint getParameter()
		{
			// Same layout as R3PSplitsWithStart, without the top flag byte.
			return (uint)(this.IntermediateLapsCount + 256 * this.SplitID + 65536 * ((int)TimeUntilAutoReset.TotalSeconds & 255));
		}

		public R3PSplitsWithoutStart(uint parameter)
		{
		}
	}

	public class R3PAddCounter : R3PAction
	{
		public R3PCounterID CounterID { get; set; }

		public override int actionID
		{
			get
			{
				return 10;
			}
		}

		public override uint getParameter()
		{
			return (uint)this.CounterID;
		}

		public R3PAddCounter(uint parameter)
		{
			// Only bit 0 of the parameter selects the counter.
			this.CounterID = (R3PCounterID)(parameter & 1);
		}
	}

	public class R3PSubstractCounter : R3PAction
	{
		public R3PCounterID CounterID { get; set; }

		public override int actionID
		{
			get
			{
				return 11;
			}
		}

		public override uint getParameter()
		{
			return (uint)this.CounterID;
		}

		public R3PSubstractCounter(uint parameter)
		{
			this.CounterID = (R3PCounterID)(parameter & 1);
		}
	}

	public class R3PBuzzerStart : R3PAction
	{
		public bool RandomTime { get; set; }

		private int _NoOfBeeps;

		public int NoOfBeeps
		{
			get
			{
				return this._NoOfBeeps;
			}
			set
			{
				// Keeps the count inside the one byte that getParameter writes, where a zero means
				// random time instead.
				if (value < 1 || value > 255)
					throw new ArgumentOutOfRangeException();

				this._NoOfBeeps = value;
			}
		}

		public bool StartOnlyFromReady { get; set; }

		public override int actionID
		{
			get
			{
				return 12;
			}
		}

		public override uint getParameter()
		{
			// The low byte is the beep count, or 0 for random time, and bit 8 is the start flag;
			// e.g. 3 beeps, no random time and the flag set give 3 + 256 = 259.
			return (uint)((this.RandomTime ? 0 : this.NoOfBeeps) + (256 * (this.StartOnlyFromReady ? 1 : 0)));
		}

		public R3PBuzzerStart(uint parameter)
		{
			this.RandomTime = (parameter & 255) == 0;
			// Max stops a zero byte from failing the 1–255 setter, so parameter 0 decodes as
			// random time with one beep.
			this.NoOfBeeps = Math.Max(1, (int)parameter & 255);
			this.StartOnlyFromReady = (parameter & 256) > 0;
		}
	}
	#endregion
}
