// Stand-in for the SQLiteNetExtensions package, which no registry here serves: the attributes
// that the models carry and the *WithChildren calls of the repository, doing their work on sqlite-net.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
        CascadeDelete = 4,
        All = CascadeRead | CascadeInsert | CascadeDelete,
    }

    /// <summary>
    /// A property that sqlite-net leaves out of its own columns; the extensions fill it.
    /// </summary>
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    /// <summary>
    /// The property is kept as JSON text in the column-backed property named here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TextBlobAttribute : RelationshipAttribute
    {
        public TextBlobAttribute(string textProperty)
        {
            TextProperty = textProperty;
        }

        public string TextProperty { get; }
    }

    /// <summary>
    /// Related rows are linked through rows of the given join table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ManyToManyAttribute : RelationshipAttribute
    {
        public ManyToManyAttribute(Type intermediateType)
        {
            IntermediateType = intermediateType;
        }

        public Type IntermediateType { get; }
    }

    /// <summary>
    /// A column holding the primary key of a row of the given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : IndexedAttribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }
}
