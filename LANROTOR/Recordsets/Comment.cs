/*
 * Defines a note record keyed by id, with creation and modification fields and a text body stored
 * as bytes. PreLoadField and PreSaveField first apply the base conversion, then turn the text
 * column from bytes into a string on load and back into bytes on save.
 */
using System;
using System.ComponentModel;

using RENVATRA;
using RENVATRA.Dialogs;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets {
  public sealed class Comment: ModuleRecord<Comment,Comments,UserModule>
  {
    private static Record2FieldSchema[] _schema = new Record2FieldSchema[] {
      new Record2FieldSchema("id",		typeof(Guid)),
			new Record2FieldSchema("created2",		typeof(byte[]),		8),
			new Record2FieldSchema("createdBy",	typeof(string),		50),
			new Record2FieldSchema("modified2",		typeof(byte[]),		8),
			new Record2FieldSchema("modifiedBy",	typeof(string),		50),
      new Record2FieldSchema("text",    typeof(byte[]))};
		protected override Record2FieldSchema[] schema { get { return _schema; } }

    /// <summary>
    /// Shared sentinel, assigned by Comments.CreateDefaults.
    /// </summary>
    public static Comment Empty;

    public Comment() {}
    [Browsable(true)]
    public override string name { get { return ""; } set {} }
    [Browsable(false)]
    public string       text  { get { return this["text"] as string; } set { this["text"] = value; } }
		protected internal override object PreLoadField(string field, object value)
		{
			value = base.PreLoadField(field, value);
			switch(field)
			{
				case "text": return PreLoadString(value as byte[]);
			}
			return value;
		}
		protected internal override object PreSaveField(string field, object value)
		{
			value = base.PreSaveField(field, value);
			switch(field)
			{
				case "text": return PreSaveString(value as string);
			}
			return value;
		}
	}
}
