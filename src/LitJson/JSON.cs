/*
 * Shared LitJson plumbing: delegate types for writing values to a JsonWriter, converting imported
 * input, and creating IJsonWrapper instances, plus reflection metadata and a context enum.
 */
using System;
using System.Reflection;


namespace LitJson {
internal delegate void ExporterFunc (object obj, JsonWriter writer);
public delegate void ExporterFunc<T> (T obj, JsonWriter writer);

internal delegate object ImporterFunc (object input);
public delegate TValue ImporterFunc<TJson, TValue> (TJson input);

public delegate IJsonWrapper WrapperFactory ();
//-----------------------------

} //ns

namespace LitJson {
/// <summary>
/// Pairs a reflected member with its Type, and IsField marks which kind of member it is.
/// </summary>
internal struct PropertyMetadata {
    public System.Reflection.MemberInfo Info;
    public bool                         IsField;
    public System.Type                  Type;
}
}



//---------------
namespace LitJson {
internal enum Condition {
    InArray,
    InObject,
    NotAProperty,
    Property,
    Value
}
}
