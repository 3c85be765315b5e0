/*
 * Builds a protocol message from a request name and string parameters, then sends it through the
 * PomeloClient singleton. Request finds the message class by putting the protocol namespace in
 * front of the name, creates an instance by reflection, and maps the same name onto a CmdType
 * member. It writes each parameter to the public property of the same name and converts the string
 * by that property's type name: strings stay as they are, Int32, Int64 and Boolean go through
 * TryParse, and enums go through a lookup of a nested or namespace-level enum type. The first
 * parameter that fails returns an error state, and nothing is sent.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Com.Albetro.Cod.Protocol;
using static Com.Albetro.Cod.Protocol.CmdWrapper.Types;
using Google.Protobuf;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.Network.Socket
{
    public class DebugClient : NoObjSingleton<DebugClient>
    {
        /// <summary>
        /// Outcome of Request; the code below never returns None.
        /// </summary>
        public enum RequestState
        {
            None = 0,
            Success,
            RequestError,
            ParametersError
        }

        private static string TYPE_PREFIX = "Com.Albetro.Cod.Protocol.";
        
        /// <summary>
        /// Success only means the message was handed to PomeloClient. The reply is ignored and no
        /// error callback is passed, so a server-side failure does not show up in the returned
        /// state. A null or empty dictionary sends the message with default field values.
        /// </summary>
        public static RequestState Request(string request,Dictionary<string,string> parameters)
        {
            var type = Type.GetType(TYPE_PREFIX + request);

            if(type == null)
            {
                Debug.LogFormat("Request : {0} not exist!", request);
                return RequestState.RequestError;
            }

            var obj = Activator.CreateInstance(type);

            // The name must also be a member name of CmdType. Enum.Parse throws for any other
            // name, so a class that exists but has no matching command ends in an exception here
            // instead of RequestError.
            var cmd = (CmdType)Enum.Parse(typeof(CmdType), request);

            if (parameters != null && parameters.Count > 0)
            {
                foreach (var p in parameters)
                { 
                    // The lookup uses the exact, case-sensitive property name. Returning at the
                    // first bad key leaves earlier properties set on obj, but obj is then dropped
                    // without being sent.
                    var pInfo = type.GetProperty(p.Key);

                    if(pInfo == null)
                    {
                        Debug.LogFormat("Parameter : {0} not exist",p.Key);
                        return RequestState.ParametersError;
                    }

                    // Name carries no namespace, and a generic type name ends in a backtick and
                    // its arity, which is why the array case is matched as "RepeatedField`1".
                    string typeParameter = pInfo.PropertyType.Name;

                    switch (typeParameter)
                    {
                        case "String":
                            pInfo.SetValue(obj, p.Value, null);
                            break;
                        case "Int32":
                            {
                                int result = 0;
                                if (!int.TryParse(p.Value, out result))
                                {
                                    Debug.LogFormat("Parameter : {0} , value {1} , parse Int32 error", p.Key, p.Value);
                                    return RequestState.ParametersError;
                                }

                                pInfo.SetValue(obj, result, null);

                            }
                            break;
                        case "Int64":
                            {
                                long result = 0;
                                if (!long.TryParse(p.Value, out result))
                                {
                                    Debug.LogFormat("Parameter : {0} , value {1} , parse Int64 error", p.Key, p.Value);
                                    return RequestState.ParametersError;
                                }

                                pInfo.SetValue(obj, result, null);

                            }
                            break;
                        case "Boolean":
                            {
                                bool result = false;
                                if (!bool.TryParse(p.Value, out result))
                                {
                                    Debug.LogFormat("Parameter : {0} , value {1} , parse Boolean error", p.Key, p.Value);
                                    return RequestState.ParametersError;
                                }

                                pInfo.SetValue(obj, result, null);

                            }
                            break;
                        case "RepeatedField`1":
                            {
                                Debug.LogFormat("Parameter : {0} , We do not support array right now", p.Key);
                                return RequestState.ParametersError;
                            }
                        default:
                            // Enums declared inside a message sit in its nested Types class, and
                            // '+' separates nested types in reflection names. For request ReqLogin
                            // and property type PlatformType, this looks up
                            // Com.Albetro.Cod.Protocol.ReqLogin+Types+PlatformType.
                            var enumType = Type.GetType(TYPE_PREFIX + request + "+Types+" + typeParameter);
                            if (enumType != null)
                            {
                                // Enum.Parse accepts a member name or a number and throws on
                                // anything else. An unparsable enum value therefore ends in an
                                // exception, not in ParametersError.
                                var result = Enum.Parse(enumType, p.Value);
                                pInfo.SetValue(obj, result, null);
                            }
                            else
                            {
                                // Fallback for enums declared directly in the protocol namespace
                                // rather than inside the request message.
                                var enumTypeTmp = Type.GetType(TYPE_PREFIX + typeParameter);
                                if (enumTypeTmp != null)
                                {
                                    var result = Enum.Parse(enumTypeTmp, p.Value);
                                    pInfo.SetValue(obj, result, null);
                                }
                                else
                                {
                                    Debug.LogFormat("Parameter : {0} , Type : {1} unknown", p.Key, typeParameter);
                                    return RequestState.ParametersError;
                                }
                            }
                            
                            break;
                    }

                }
            }
           
            NoObjSingleton<PomeloClient>.Instance.Request(cmd, (IMessage)obj,
                (result) => 
                {
                        return;
                }, null);
            
            return RequestState.Success;
        }
    }
}
