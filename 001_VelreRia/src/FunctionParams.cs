using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace VelreRia
{
    #region Enums
    /// <summary>
    /// Explicit values are part of the shared data contract and arrive in
    /// TGarnoTroSignal.SigType as a UInt16, so never renumber or reuse a code; add new kinds at
    /// the end.
    /// </summary>
    [DataContract]
    public enum TObbevoSigType
    {
        /// <summary>
        /// Zero marks a signal with no valid type, so a default-initialised signal reads as not
        /// valid.
        /// </summary>
        [EnumMember]
        dstNotValid = 0x00,
        [EnumMember]
        dstResAlarm = 0x01,
        [EnumMember]
        dstResTamper = 0x02,
        [EnumMember]
        dstResFail = 0x03,
        [EnumMember]
        dstSetAlarm = 0x04, 
        [EnumMember]
        dstSetTamper = 0x05, 
        [EnumMember]
        dstSetFail = 0x06, 
        [EnumMember]
        dstDigOut = 0x07,
        [EnumMember]
        dstDigIn = 0x08,
        [EnumMember]
        dstCmdOut = 0x09,
        [EnumMember]
        dstModeChange = 0x0a,
        [EnumMember]
        dstResult = 0x0b,
        [EnumMember]
        dstZoneSt = 0x0c,
        [EnumMember]
        dstDigOutSt = 0x0d,
        [EnumMember]
        dstSecLevChg = 0x0e,
        [EnumMember]
        dstAtmChg = 0x0f,
        [EnumMember]
        dstIoSt = 0x10,
        /// <summary>
        /// The V2 output state is a separate code beside dstDigOutSt, so both must stay accepted.
        /// </summary>
        [EnumMember]
        dstDigOutStV2 = 0x11,
    };
    /// <summary>
    /// Operation codes are fixed numeric values; keep them stable because both ends must agree on
    /// each number.
    /// </summary>
    [DataContract]
    public enum TGarnoTroOperations
    {
        [EnumMember]
        dmoNone = 0x0,
        [EnumMember]
        dmoInsert = 0x1,
        [EnumMember]
        dmoDisable = 0x2,
        /// <summary>
        /// Insert, disable and standby carry the same numbers as the matching TObbevoZoneMode
        /// values.
        /// </summary>
        [EnumMember]
        dmoStandby = 0x3,
        [EnumMember]
        dmoSetLivSic = 0x4,
        [EnumMember]
        dmoSetInput = 0x5,
        [EnumMember]
        dmoResInput = 0x6,
        [EnumMember]
        dmoSetOutput = 0x7,
        [EnumMember]
        dmoResOutput = 0x8,
        /// <summary>
        /// The V2 output operations sit beside the original set and output reset pairs; keep both
        /// pairs.
        /// </summary>
        [EnumMember]
        dmoSetOutputV2 = 0x9,
        [EnumMember]
        dmoResOutputV2 = 0xA,
    };
    /// <summary>
    /// Zone Mode holds these values as a raw UInt16, so a value outside this range must be treated
    /// as invalid rather than cast blindly.
    /// </summary>
    [DataContract]
    public enum TObbevoZoneMode
    {
        [EnumMember]
        dzmInvalid = 0x00,    // Valore invalido
        [EnumMember]
        dzmInsert = 0x01,     // Inserimento
        [EnumMember]
        dzmDisable = 0x02,    // Disabilitata
        [EnumMember]
        dzmStandby = 0x03,     // Standby
    };
    /// <summary>
    /// Zero is the invalid level; valid levels run from 1 to 3.
    /// </summary>
    [DataContract]
    public enum TObbevoZoneSecLevel
    {
        [EnumMember]
        dzslInvalid = 0x00,
        [EnumMember]
        dzslHigh = 0x01,    
        [EnumMember]
        dzslMedium = 0x02,  
        [EnumMember]
        dzslLow = 0x03,     
    };
    /// <summary>
    /// TGarnoTroZoneStatus.State carries these numbers as a UInt16; zero means the state is not
    /// valid.
    /// </summary>
    [DataContract]
    public enum TObbevoZoneState
    {
        [EnumMember]
        dzsInvalid = 0x00,    // Valore invalido
        [EnumMember]
        dzsNormal = 0x01,     // Normale
        [EnumMember]
        dzsPrealarm = 0x02,     // Preallarme
        [EnumMember]
        dzsAlarm = 0x03,      // Allarme
        [EnumMember]
        dzsTamper = 0x04,     // Stato di allarme sabotaggio
        [EnumMember]
        dzsFail = 0x05,     // Indicazione Guasto
    };
    #endregion




    /// <summary>
    /// Field order and types follow the marshalled layout through the nested socket statistics;
    /// reordering or resizing a field changes that layout.
    /// </summary>
    [DataContract]
    public struct TGarnoTroServerStats
    {
        [DataMember]
        public UInt16 Link;         /*!< Numero di collegamenti aperti con successo */
        [DataMember]
        public UInt16 ErOk;         /*!< Numero di collegamenti chiusi senza errori */
        [DataMember]
        public UInt16 AcqDone;      /*!< Numero di acquisizioni eseguite */
        /// <summary>
        /// SecLev is wider than the other counters and is not a TObbevoZoneSecLevel value.
        /// </summary>
        [DataMember]
        public UInt32 SecLev;       /*!< Risultato dell'ultima acquisizione */
        [DataMember]
        [MarshalAs(UnmanagedType.Struct)]
        public TGarnoTroSocketStats SocketStats;     /*!< Statistiche del socket in trasmissione */
        [DataMember]
        public UInt32 MaxTime;      /*!< Massimo tempo di esecuzione della funzione */
        [DataMember]
        public UInt32 MinTime;      /*!< Minimo tempo di esecuzione della funzione */
    };

    /***************************************************************************/
    /*  TGarnoTroSignal                                                          */
    /*  Struttura dei messaggi eventi                                          */
    /***************************************************************************/
    [DataContract]
    public struct TGarnoTroSignal
    {
        /// <summary>
        /// Holds a TObbevoSigType code as a raw number; which other fields are meaningful depends
        /// on it.
        /// </summary>
        [DataMember]
        public UInt16 SigType;      /*! Segnale Attivo, richiedere con la funzione GarnoTroGetSignal */
        [DataMember]
        [MarshalAs(UnmanagedType.Struct)]
        public TGarnoTroZoneStatus Zone;
        [DataMember]
        public UInt16 Level;        /*! Livello del segnale 1-Alarm/Fail, 2-Tamper */
        [DataMember]
        public UInt16 IoMsk;        /*! Maschera valida in caso di dstDigOut, dstDigIn */
        [DataMember]
        public UInt16 IoState;      /*! Stato Output/Input in caso di dstDigOut, dstDigIn  */
        [DataMember]
        public UInt16 Cmd;          /*! Comando in caso di dstCmdOut */
        [DataMember]
        public UInt16 Result;       /*! Risultato in caso di dstResult */
        /// <summary>
        /// Seconds since 1970 in 32 bits, for example 86400 is the start of the second day.
        /// </summary>
        [DataMember]
        public UInt32 DateTime;     /*! DateTime referenziato ad 1970, in secondi */
    };

    /***************************************************************************/
    /*  TGarnoTroSocketStats                                                     */
    /*  Struttura delle statistiche del socket UDP                             */
    /***************************************************************************/
    [DataContract]
    public struct TGarnoTroSocketStats
    {
        [DataMember]
        public UInt32 TxBytes;         /*!< Numero di Byte trasmessi */
        [DataMember]
        public UInt32 RxBytes;         /*!< Numero di Byte ricevuti */
        [DataMember]
        public UInt32 TxMsgs;          /*!< Numero di messaggi spediti */
        [DataMember]
        public UInt32 RxOkMsgs;        /*!< Numero di messaggi ricevuti corretti */
        [DataMember]
        public UInt32 RxBadMsgs;       /*!< Numero di messaggi ricevuti con errori */
        [DataMember]
        public UInt32 Retrays;         /*!< Numero di messaggi ritrasmessi per mancata risposta */
        [DataMember]
        public UInt32 MaxTime;         /*!< Massimo tempo di risposta ad una richiesta */
        [DataMember]
        public UInt32 MinTime;         /*!< MInimo tempo di risposta ad una richiesta */
    };

    /***************************************************************************/
    /*  TGarnoTroZoneStatus                                                      */
    /*  Struttura zona                                                         */
    /***************************************************************************/
    [DataContract]
    public struct TGarnoTroZoneStatus
    {
        [DataMember]
        public UInt16 ServerId;          /*!< Numero identificativo dell'impianto */
        [DataMember]
        public UInt16 ZoneId;            /*!< Numero della zona */
        [DataMember]
        public UInt16 Mode;              /*!< Modo di funzionamento */
        [DataMember]
        public UInt16 State;             /*!< Stato della zona */
        /// <summary>
        /// Name is marshalled as exactly 61 chars, so an array of any other length will not match
        /// the layout.
        /// </summary>
        [DataMember]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 61)]
        public char[] Name;     /*!< Nome esteso della zona */
        [DataMember]
        public UInt16 PartNumber;        /*!< Numero dei part che compongono la zona */
        [DataMember]
        public UInt16 BoardIndex;        /*!< Indice della scheda */
        [DataMember]
        public UInt16 Line;              /*!< Linea */
        [DataMember]
        public UInt16 Alarms;            /*!< Allarmi */
        [DataMember]
        public UInt16 Tampers;           /*!< Tamper */
        [DataMember]
        public UInt16 Fails;             /*!< Fail */
        /// <summary>
        /// One byte each, unlike the surrounding UInt16 fields, so the range is 0 to 255.
        /// </summary>
        [DataMember]
        public byte  AlarmThreshold;   /*!< Soglia di allarme */
        [DataMember]
        public byte  SecLevel;         /*!< Settaggio secondario; 1 altro livello di Sensibilita' */
    };
}
