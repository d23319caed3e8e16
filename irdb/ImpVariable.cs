/*
 * Holds one typed value plus a null flag and serialises it to a BinaryWriterArray. The wire type
 * is worked out from the runtime value, not from T. Write emits a 32-bit type code followed by the
 * payload, or the code plus 65536 with no payload for null, and ImpExtensions.Read decodes either
 * form. setValue and setValueRaw both clear the null flag, so a null flag has to be set after any
 * value assignment.
 */
using System;
using System.Collections.Concurrent;

using irdb;
using irdb.io;

namespace irdb
{
    /// <summary>
    /// Generic variable implementing ImpVar; value and isNullVar are public fields, so callers can
    /// also change them directly.
    /// </summary>
    public class ImpVariable<T> : ImpVar
    {
        public T value;


        /// <summary>
        /// Converts through dynamic so a boxed value of a compatible type can be stored. For
        /// example, setValue(5) on an ImpVariable&lt;long&gt; stores 5L, while a value with no
        /// conversion to T throws at run time. Also clears the null flag.
        /// </summary>
        public void setValue(Object value)
        {
            this.value = (T)(dynamic)value;
            this.isNullVar = false;
        }

        public void setNull(bool isNull)
        {
            this.isNullVar = isNull;

        }

        public bool isNull()
        {
            return this.isNullVar;
        }

        /// <summary>
        /// Typed setter without the dynamic conversion; it also clears the null flag.
        /// </summary>
        public void setValueRaw(T value)
        {
            this.value = value;
            this.isNullVar = false;
        }



        public bool isNullVar = false;

        public ImpVariable(T value)
        {
            this.value = value;
        }


        public ImpVariable()
        {
            this.value = this.value;
        }

        /// <summary>
        /// Copies the value through setValue, which clears the null flag, and then restores the
        /// source's flag, so a null variable stays null in its copy. A reference-type value is
        /// shared between the original and the clone, not duplicated.
        /// </summary>
        public ImpVar? Clone()
        {
            if (this == null)
            {
                return null;
            }

            ImpVariable<T> clone = new ImpVariable<T>();
            clone.setValue(this.value);
            clone.isNullVar = this.isNullVar;



            return clone;
        }

        public Object getValue()
        {
            return this.value;
        }


          
        /// <summary>
        /// Chooses the type by testing the current value, so a null reference, or any type not
        /// listed, reports STRING. For ImpVariable&lt;ImpGenericNull&gt;, the marker value yields
        /// NULL.
        /// </summary>
        public ImpDataTypes getDataType()
        {
            if (this.value is string)
            {
                return ImpDataTypes.STRING;
            }
            else if (this.value is DateTime)
            {
                return ImpDataTypes.DATETIME;
            }
            else if (this.value is int)
            {
                return ImpDataTypes.INT32;
            }
            else if (this.value is Int64)
            {
                return ImpDataTypes.INT64;
            }
            else if (this.value is double)
            {
                return ImpDataTypes.DOUBLE;
            }
            else if (this.value is bool)
            {
                return ImpDataTypes.BOOLEAN;
            }
            else if (this.value is decimal)
            {
                return ImpDataTypes.DECIMAL;
            }
            else if (this.value is Guid)
            {
                return ImpDataTypes.GUID;
            }
            else if (this.value is ImpGenericNull)
            {
                return ImpDataTypes.NULL;
            }
            else if(this.value is VectorFloat)
            {
                return ImpDataTypes.VECTOR;
            }
            else
            {
                return ImpDataTypes.STRING;

            }
        }

        /// <summary>
        /// Writes the type code from getDataType, then the payload in the layout ImpExtensions.Read
        /// expects for that code.
        /// </summary>
        public void Write(BinaryWriterArray writer)
        {
            ImpDataTypes dataType = getDataType();

            if (this.isNull())
            {
                // null values add 2^16 to the type code, keeping compatibility with older versions
                writer.Write(65536 + (int)dataType);

                // write nothing for null variables
                return;
            }
            else
            {
                writer.Write((int)dataType);
            }
            switch (dataType)
            {
                case ImpDataTypes.DOUBLE:
                    {
                        writer.Write((Double)getValue());
                    }
                    break;
                case ImpDataTypes.STRING:
                    {
                        // Uses value.ToString(), so any value type that getDataType maps to STRING
                        // by default is sent as its text and read back as a string.
                        writer.Write((String)value.ToString());
                    }
                    break;

                case ImpDataTypes.BOOLEAN:
                    {

                        writer.Write((Boolean)getValue());
                    }
                    break;
                case ImpDataTypes.DATETIME:
                    {
                        writer.Write(((DateTime)getValue()).ToBinary());

                    }
                    break;
                case ImpDataTypes.INT32:
                    {

                        writer.Write((Int32)getValue());

                    }
                    break;

                case ImpDataTypes.INT64:
                    {


                        writer.Write((Int64)getValue());
                    }
                    break;

                case ImpDataTypes.DECIMAL:
                    {
                        writer.Write((decimal)getValue());
                    }
                    break;

                case ImpDataTypes.GUID:
                    {
                        // Sixteen raw bytes with no length prefix; the reader relies on this fixed
                        // size.
                        byte[] guidBytes = ((Guid)getValue()).ToByteArray();
                        writer.Write(guidBytes);
                        break;
                    }

                case ImpDataTypes.VECTOR:
                    {
                        VectorFloat vectorFloat = ((VectorFloat)getValue());
                        // The element count goes first so the reader knows how many floats follow.
                        writer.Write(vectorFloat.floats.Length);
                        writer.Write(vectorFloat.floats,0);
                        break;
                    }
                default:
                    // Reached by a NULL-typed variable whose null flag is cleared, because NULL
                    // has no payload case here and is written only through the null branch above.
                    throw new Exception("Type not Implemented");

            }
        }
    }
}
