/*
 * Holds a flat set of person and account values as public auto-properties with no logic of its
 * own, so each value stays exactly as assigned. Many members are typed object and accept any
 * value, so code that reads them has to check or convert the runtime type before use.
 */
namespace MiveRel.Client
{   
    /// <summary>
    /// A new instance leaves string and object members null, int members at 0 and bool members
    /// false until a setter runs.
    /// </summary>
    public class Property
    {
        ///person对象中的变量
        public string objectclass { get; set; }
        /// <summary>
        /// Typed object rather than string or number, so comparing it with == compares references
        /// unless the value is converted or unboxed first.
        /// </summary>
        public object persoN_ID { get; set; }
        public object postural { get; set; }
        public string ranK_NAME { get; set; }
        /// <summary>
        /// A plain int with no range check here; an unset status reads as 0 and cannot be told
        /// apart from an explicit 0.
        /// </summary>
        public int status { get; set; }
        public string alL_PATH_NAME { get; set; }
        public string globaL_SORT { get; set; }
        public string originaL_SORT { get; set; }
        public string displaY_NAME { get; set; }
        public string obJ_NAME { get; set; }
        public string logoN_NAME { get; set; }
        public string parenT_GUID { get; set; }
        public string guid { get; set; }
        public string inneR_SORT { get; set; }
        public object description { get; set; }
        public string ranK_CODE { get; set; }
        public object orG_CLASS { get; set; }
        public object customS_CODE { get; set; }
        public object orG_TYPE { get; set; }
        public string e_mail { get; set; }
        public object attributes { get; set; }
        /// <summary>
        /// Same as status: an int with no validation, where 0 is both the default and a possible
        /// real value.
        /// </summary>
        public int sideline { get; set; }
        public string codE_NAME { get; set; }
        /// <summary>
        /// Held as text while the time members below are object, so nothing is parsed here and the
        /// format is whatever the setter passed in.
        /// </summary>
        public string versioN_START_TIME { get; set; }
        public object starT_TIME { get; set; }
        public object enD_TIME { get; set; }
        public object modifY_TIME { get; set; }
        public object creatE_TIME { get; set; }
        public object ousysdistincT1 { get; set; }
        public object ousysdistincT2 { get; set; }
        public object ousyscontenT1 { get; set; }
        public object ousyscontenT2 { get; set; }
        public object ousyscontenT3 { get; set; }
        public string firsT_NAME { get; set; }
        public string lasT_NAME { get; set; }
        public object iC_CARD { get; set; }
        public object pwD_TYPE_GUID { get; set; }
        public object useR_PWD { get; set; }
        /// <summary>
        /// A separate member from creatE_TIME; setting one never changes the other, and the same
        /// holds for modifY_TIME1.
        /// </summary>
        public object creatE_TIME1 { get; set; }
        public object modifY_TIME1 { get; set; }
        public object aD_COUNT { get; set; }
        public object sysdistincT1 { get; set; }
        public object sysdistincT2 { get; set; }
        public object syscontenT1 { get; set; }
        public object syscontenT2 { get; set; }
        public object syscontenT3 { get; set; }
        public object pinyin { get; set; }
        public object sorT_ID { get; set; }
        public object name { get; set; }
        public object visible { get; set; }
        public object ranK_CLASS { get; set; }

        /// <summary>
        /// 账号是否禁用
        /// </summary>
        public bool accountDisabled { get; set; }
        /// <summary>
        /// 不需要密码
        /// </summary>
        public bool passwordNotRequired { get; set; }
        /// <summary>
        /// 密码永不过期
        /// </summary>
        public bool dontExpirePassword { get; set; }
        /// <summary>
        /// 账号有效期
        /// </summary>
        public string accountInspires { get; set; }
        /// <summary>
        /// 账户过期
        /// </summary>
        public string accountExpires { get; set; }
        /// <summary>
        /// 住宅地址
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 移动电话
        /// </summary>
        public string mp { get; set; }
        /// <summary>
        /// 办公电话
        /// </summary>
        public string wp { get; set; }
        /// <summary>
        /// 其他电话
        /// </summary>
        public string otherMP { get; set; }
        /// <summary>
        /// 公司名称
        /// </summary>
        public string companyName { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string departmentName { get; set; }
        /// <summary>
        /// 照片时间戳
        /// </summary>
        public string photoTimestamp { get; set; }
        /// <summary>
        /// 视频号
        /// </summary>
        public string sip { get; set; }
    }

}
