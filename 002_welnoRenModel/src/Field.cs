using System;
using welnoRenClient;

namespace welnoRen.Model
{
	/// <summary>
	/// A field of the current record of a list cursor, over the engine's late-bound field
	/// object. Its properties carry the names of the members below; Type is a
	/// FieldType.WelnorenType name such as "VarWChar". Value is read and written through to the
	/// cursor, so it follows the cursor's position.
	/// </summary>
	public sealed class Field
	{
		private readonly DispObject _field;
		private readonly string _name;
		private readonly FieldType _type;

		internal Field(DispObject field)
		{
			_field = field;
			_name = (string)field.GetProperty("Name", new object[0]);
			_type = new FieldType((string)field.GetProperty("Type", new object[0]));
		}

		public string Name
		{
			get { return _name; }
		}

		public FieldType Type
		{
			get { return _type; }
		}

		public object Value
		{
			get { return _field.GetProperty("Value", new object[0]); }
			set { _field.SetProperty("Value", new object[] { value }); }
		}

		public bool ReadOnly
		{
			get { return (bool)_field.GetProperty("ReadOnly", new object[0]); }
		}

		public bool Nullable
		{
			get { return (bool)_field.GetProperty("Nullable", new object[0]); }
		}

		public object DefaultValue
		{
			get { return _field.GetProperty("DefaultValue", new object[0]); }
		}
	}
}
