/*
 * Holds serializable client settings: service addresses, Redis connection details and an escaped
 * HaiOuII value. It also defines a small token and user pair.
 */
using System;
using MiveRel.Controls;
using MiveRel.Window;
using System.Security.Cryptography;
using System.Windows.Forms;
 
namespace MiveRel.Client
{
    [Serializable]
    public class ServiceConfig
    {

        private string _haiOuII;
        public string HaiOuII
        {
            get
            {
                // Callers never get null here: a null or empty value reads as an empty string, and
                // otherwise each literal u0026 becomes &, so a=1u0026b=2 reads as a=1&b=2.
                if (string.IsNullOrEmpty(_haiOuII)) return string.Empty;
                else
                    return _haiOuII.Replace("u0026", "&");
            }
            set
            {
                // The text is stored raw, and the replacement is applied again on every read.
                _haiOuII = value;
            }
        }
     
        /// <summary>
        /// 获取TOKEN服务器的地址
        /// </summary>
        public string TokenUrl{get;set;}
        /// <summary>
        /// 获取USER服务器的地址
        /// </summary>
        public string UserUrl { get; set; }
        /// <summary>
        /// redis的IP
        /// </summary>
        public String RedisIP { get; set; }
        /// <summary>
        /// Redis的端口
        /// </summary>
        public int RedisPort { get; set; }
        /// <summary>
        /// Redis的SESSIONID+DB
        /// </summary>
        public string RedisPwd { get; set; }
        /// <summary>
        /// 电子考试服务器
        /// </summary>
        public string EtsServiceUrl { get; set; }
    }


    [Serializable]
    public class Dto
    {
        public string Token { get; set; }
        public string User { get; set; }
    }
}
