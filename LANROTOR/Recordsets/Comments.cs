/*
 * Stores one note per hymn, using the hymn's id as the note's id, and reads or writes the note
 * through that key.
 */
using System;

using RENVATRA;
using RENVATRA.Dialogs;
using RENVATRA.Recordsets;

namespace LANROTOR.Recordsets {
  public sealed class Comments: ModuleRecordset<Comment,Comments,UserModule>
  {
		public Comments(UserModule user) : base(user, new string[] {"text"}, "Comments", "") { }

    protected override Comment[] CreateDefaults()
    {
      // Each call replaces the shared sentinel with a new instance.
      Comment.Empty = new Comment();
      Comment.Empty.id = Guid.Empty;
      Comment.Empty.text = "";
      return new Comment[] {Comment.Empty};
    }

    /// <summary>Get the hymn's notes</summary>
    /// <param name="hymn">The hymn</param>
    /// <returns>A string of the notes</returns>
    public string GetHymnComments(Hymn hymn)
    {
      if (hymn == null) return "";
      Comment n = Find(hymn.id);
      return n.text;
    }

    /// <summary>Set the hymn's notes</summary>
    public void SetHymnComments(Hymn hymn, string text)
    {
      if (hymn == null) return;
      Comment c = Find(hymn.id);
      // An existing note is overwritten even with empty text, while a new one is created only for
      // non-empty text, so text must not be null when no note exists.
      if (c != Comment.Empty)
      {
        c.text = text;
        c.Save();
      }
      else if (text.Length > 0)
      {
        c = new Comment();
				c.id = hymn.id;
        c.text = text;
        Add(c);
        c.Save();
      }
    }
  }
}
