namespace XBeeLib
{
    #region AT Command: AT Command Option
    /// <summary>
    /// Each value packs the two ASCII characters of the command name into a ushort, first character
    /// in the high byte. For example, WR = 0x5752 is 'W' (0x57) shifted left 8 and added to 'R'
    /// (0x52). A builder can emit the two command bytes as (value &gt;&gt; 8) then (value &amp;
    /// 0xFF), so a new member must follow the same packing, or the module receives a different
    /// command.
    /// </summary>
    public enum XBeeATCmd : ushort
    {
        /// <summary>
        /// Write -- 4 AT commands to save parameter settings to non-volatile (flash) memory
        /// </summary>
        WR = 0x5752,
        /// <summary>
        /// Restore default -- 4 AT commands to reset command parameters to default values; 
        /// values must be written to profile using the WR command
        /// </summary>
        RE = 0x5245,
        /// <summary>
        /// Software reset -- 4 AT commands to reset the module
        /// </summary>
        FR = 0x4652,
        /// <summary>
        /// Read operating channel --
        /// 5 AT commands to read the operating channel of the module
        /// </summary>
        CH = 0x4348,
        /// <summary>
        /// PAN ID -- 5 AT commands to set or read the PAN ID of the module
        /// </summary>
        ID = 0x4944,
        /// <summary>
        /// Destination address high -- 2 AT commands to set or read the high 32 bits of the address of the destination
        /// module for serial transmission 
        /// </summary>
        DH = 0x4448,
        /// <summary>
        /// Destination address low -- 2 AT commands to set or read the low 32 bits of the 64-bit destination address
        /// for serial transmission 
        /// </summary>
        DL = 0x444c,
        /// <summary>
        /// 16-bit source address -- 2 AT commands to set or read the 16-bit network address of the module 
        /// </summary>
        MY = 0x4d59,
        /// <summary>
        /// Serial number high -- 1 AT command to read the high 32 bits of the 64-bit serial number of the module
        /// </summary>
        SH = 0x5348,
        /// <summary>
        /// Serial number low -- 1 AT command to read the low 32 bits of the 64-bit serial number of the module
        /// </summary>
        SL = 0x534c,
        /// <summary>
        /// Unicast one-hop time -- 2 AT commands to set or read the RF mode receive timeout setting
        /// </summary>
        RR = 0x5252,
        /// <summary>
        /// Unicast retries -- 2 AT commands to set or read the number of RF transmission retries when RF retries are
        /// enabled 
        /// </summary>
        RN = 0x524e,
        /// <summary>
        /// MAC mode -- 2 AT commands to set or read the MAC mode setting for the module 
        /// </summary>
        MM = 0x4d4d,
        /// <summary>
        /// Node identifier -- 2 AT commands to set or read an ASCII identifier for the module 
        /// </summary>
        NI = 0x4e49,
        /// <summary>
        /// Node discover -- 3 AT commands to discover and report all modules found, unless 
        /// active scan filtering has been enabled, in which case only specific modules will
        /// be reported
        /// </summary>
        ND = 0x4e44,
        /// <summary>
        /// Node discover time -- 2 AT commands to set or read the amount of time a node will wait to respond to a
        /// coordinator’s broadcast node discovery message
        /// </summary>
        NT = 0x4e54,
        /// <summary>
        /// Node discover options -- 2 AT commands to set or read any behavioral settings during node discovery
        /// messages
        /// </summary>
        NO = 0x4e4f,
        /// <summary>
        /// Destination node -- 3 AT commands to set or read a string that identifies a specific module
        /// </summary>
        DN = 0x444e,
        /// <summary>
        /// Coordinator enable -- 2 AT commands to set or read the coordinator setting
        /// </summary>
        CE = 0x4345,
        /// <summary>
        /// Scan channels -- 2 AT commands to set or read the channels to scan during active, energy, and coordinator
        /// scans
        /// </summary>
        SC = 0x5343,
        /// <summary>
        /// Scan duration -- 2 AT commands to set or read the amount of time to scan each channel when
        /// performing active or energy scans
        /// </summary>
        SD = 0x5344,
        /// <summary>
        /// End device association -- 3 AT commands to set or read the ATA end device association behavior 
        /// </summary>
        A1 = 0x4131,
        /// <summary>
        /// Coordinator association -- 5 AT commands to set or read the ATA coordinator association behavior 
        /// </summary>
        A2 = 0x4132,
        /// <summary>
        /// Association indication -- 1 AT command to read information about the module’s most recent association attempt
        /// </summary>
        AI = 0x4149,
        /// <summary>
        /// Force disassociation -- 1 AT command to force a module to disassociate from its parent 
        /// </summary>
        DA = 0x4441,
        /// <summary>
        /// Network find -- 1 AT command to search for and discover other devices on the selected channels
        /// </summary>
        FP = 0x4650,
        /// <summary>
        /// Active Scan -- 1 AT command to discover other devices on the current channel
        /// </summary>
        AS = 0x4153,
        /// <summary>
        /// Energy scan -- 1 AT command to measure relative energy on each channel 
        /// </summary>
        ED = 0x4544,
        /// <summary>
        /// Energy Scan Channel -- 2 AT commands to set or read the channels to scan during Active, Energy, and Coordinator scans
        /// </summary>
        EE = 0x4545,
        /// <summary>
        /// Power level -- 2 AT commands to set or read the transmit power level value 
        /// </summary>
        PL = 0x504c,
        /// <summary>
        /// CCA threshold -- 2 AT commands to set or read the energy detect threshold for clear channel assessment (CCA)
        /// </summary>
        CA = 0x4341,
        /// <summary>
        /// Encryption key -- 5 AT commands to set or read 128-bit AES encryption key 
        /// </summary>
        KY = 0x4b59,
        /// <summary>
        /// Sleep mode -- 2 AT commands to set or read the sleep mode of the module
        /// </summary>
        SM = 0x534d,
        /// <summary>
        /// Sleep options -- 2 AT commands to set or read the sleep options of the module
        /// </summary>
        SO = 0x534f,
        /// <summary>
        /// Time before sleep -- 1 AT command to set or read the time before sleep
        /// </summary>
        ST = 0x5354,
        /// <summary>
        /// Cyclic sleep period -- 1 AT command set or read the cyclic sleep period 
        /// </summary>
        SP = 0x5350,
        /// <summary>
        /// Cyclic sleep period -- 2 AT commands to set or read the cyclic sleep period 
        /// </summary>
        DP = 0x4450,
        /// <summary>
        /// UART baud rate -- 2 AT commands to set or read the baud rate of the module’s serial port interface
        /// </summary>
        BD = 0x4244,
        /// <summary>
        /// Packetization timeout -- 2 AT commands to set or read the time the module waits to collect data bytes before
        /// transmitting
        /// </summary>
        RO = 0x524f,
        /// <summary>
        /// API enable -- 2 AT commands to set or read the API enabling modes for the UART 
        /// </summary>
        AP = 0x4150,
        /// <summary>
        /// Parity -- 2 AT commands to set or read the UART parity setting 
        /// </summary>
        NB = 0x4e42,
        /// <summary>
        /// Pull-up resistor enable -- 2 AT commands to read or set the internal pull-up resistor for DIO pins
        /// </summary>
        PR = 0x5052,
        /// <summary>
        /// DIO8 configuration -- 4 AT commands to set or read the D8 pin configuration 
        /// </summary>
        D8 = 0x4438,
        /// <summary>
        /// DIO7 configuration -- 4 AT commands to set or read the D7 pin configuration 
        /// </summary>
        D7 = 0x4437,
        /// <summary>
        /// DIO6 configuration -- 4 AT commands to set or read the D6 pin configuration 
        /// </summary>
        D6 = 0x4436,
        /// <summary>
        /// DIO5 configuration -- 4 AT commands to set or read the D5 pin configuration 
        /// </summary>
        D5 = 0x4435,
        /// <summary>
        /// DIO4 configuration -- 4 AT commands to set or read the D4 pin configuration 
        /// </summary>
        D4 = 0x4434,
        /// <summary>
        /// DIO3 configuration -- 4 AT commands to set or read the D3 pin configuration 
        /// </summary>
        D3 = 0x4433,
        /// <summary>
        /// DIO2 configuration -- 4 AT commands to set or read the D2 pin configuration 
        /// </summary>
        D2 = 0x4432,
        /// <summary>
        /// DIO1 configuration -- 4 AT commands to set or read the D1 pin configuration 
        /// </summary>
        D1 = 0x4431,
        /// <summary>
        /// DIO0 configuration -- 4 AT commands to set or read the AD0/DIO0 pin configuration
        /// </summary>
        D0 = 0x4430,
        /// <summary>
        /// I/O output enable (1-byte) -- 1 AT command to enable or disable digital put to be output on DIO lines
        /// </summary>
        IU = 0x4955,
        /// <summary>
        /// I/O input timer duration -- 2 AT commands to set or read the period in milliseconds of sampling I/O data
        /// </summary>
        IT = 0x4954,
        /// <summary>
        /// API output options -- 2 AT commands to set or read the output format for received data frames 
        /// </summary>
        IS = 0x4953,
        /// <summary>
        /// Manual I/O sample (2-byte) -- 1 AT command to force an Input/Output (I/O) sample 
        /// </summary>
        IO = 0x494f,
        /// <summary>
        /// I/O digital change detection -- 2 AT commands to set or read the I/O lines that will trigger an i/O data send
        /// </summary>
        IC = 0x4943,
        /// <summary>
        /// Sample Rate -- 2 AT commands to set or read the period in milliseconds of sampling I/O data 
        /// </summary>
        IR = 0x4952,
        /// <summary>
        /// Digital input I/O sampling -- 2 AT commands to enable or disable DIO lines to be sampled when acting as a digital
        /// input
        /// </summary>
        IA = 0x4941,


        /// <summary>
        /// DIO7 output level -- 1 AT command to set or read the level on a digital output pin
        /// </summary>
        T7 = 0x5437,
        /// <summary>
        /// DIO6 output level -- 1 AT command to set or read the level on a digital output pin
        /// </summary>
        T6 = 0x5436,
        /// <summary>
        /// DIO5 output level -- 1 AT command to set or read the level on a digital output pin
        /// </summary>
        T5 = 0x5435,
        /// <summary>
        /// DIO4 output level -- 1 AT command to set or read the level on a digital output pin
        /// </summary>
        T4 = 0x5434,
        /// <summary>
        /// DIO3 output level -- 1 AT command to set or read the level on a digital output pin
        /// </summary>
        T3 = 0x5433,
        /// <summary>
        /// DIO2 output level -- 1 AT command to set or read the level on a digital output pin
        /// </summary>
        T2 = 0x5432,
        /// <summary>
        /// DIO1 output level -- 1 AT command to set or read the level on a digital output pin
        /// </summary>
        T1 = 0x5431,
        /// <summary>
        /// DIO0 output level -- 1 AT command to set or read the level on a digital output pin
        /// </summary>
        T0 = 0x5430,


        /// <summary>
        /// PWM0 duty cycle -- 2 AT commands to set or read the duty cycle of the PWM0 output,
        /// ATP0=2, 3 for PWM0 /RSSI output
        /// </summary>
        P0 = 0x5030,
        /// <summary>
        /// DIO11/PWM1 duty cycle (2-byte) -- 2 AT commands to set or read the duty cycle of the PWM, AP = 2
        /// </summary>
        P1 = 0x5031,  //5031
        /// <summary>
        /// DIO12/PWM1 configuration -- 2 AT commands to set or read the DIO12/PWM1 pin configuration
        /// </summary>
        M0 = 0x4d30,  //4d30
        /// <summary>
        /// DIO10/PWM0 configure -- 2 AT commands to set or read the DIO10/PWM0 pin configuration
        /// </summary>
        M1,   //4d31
        /// <summary>
        /// PWM output timeout -- 2 AT commands to set or read the PWM output timeout
        /// </summary>
        PT = 0x5054,
        /// <summary>
        /// RSSI timer -- 2 AT commands - RSSI timer
        /// </summary>
        RP = 0x5250,
        /// <summary>
        /// Firmware version -- 1 AT command to read the firmware version of the module
        /// </summary>
        VR = 0x5652,
        /// <summary>
        /// Hardware version -- 1 AT command to read a hardware version of the module
        /// </summary>
        HV = 0x4856,
        /// <summary>
        /// RSSI -- 1 AT command to read the RSSI or link margin
        /// </summary>
        DB = 0x4442,
        /// <summary>
        /// Energy detect trigger threshold ---2 AT commands to set or read the energy detect trigger threshold
        /// </summary>
        EC = 0x4543,
        /// <summary>
        /// Energy detect arm delaytime ----3 AT commands to set or read the energy detect arm delay time
        /// </summary>
        EA = 0x4541,
        /// <summary>
        /// Command mode timeout -- 2 AT commands to set or read the amount of inactive time on the serial AT command port before exiting Command Mode
        /// </summary>
        CT = 0x4354,
        /// <summary>
        /// Command sequence -- 1 AT command to return the currently set AT command sequence character
        /// </summary>
        CN = 0x434e,
        /// <summary>
        /// Apply changes -- 1 AT command to apply changes to module
        /// </summary>
        AC = 0x4143,
        /// <summary>
        /// Guard times -- 2 AT commands to set or read the guard time after the specified Command Sequence Character.
        /// </summary>
        GT = 0x4754,
        /// <summary>
        /// Command character -- 2 AT commands to set or read the character after the guard time
        /// </summary>
        CC = 0x4343,
    }
    #endregion

    #region Constants that are shifted and added to enumeration AT commands
    /// <summary>
    /// Commands whose parameter occupies one byte. Every member is cast from XBeeATCmd rather than
    /// written as a literal, so these values always equal the main enum's. A value can be cast
    /// between the group enums and XBeeATCmd without translation, and Enum.IsDefined on a group
    /// tests membership by packed code.
    /// </summary>
    public enum XBeeATCmd1byte : ushort { CH = (ushort)XBeeATCmd.CH, RR = (ushort)XBeeATCmd.RR, RN = (ushort)XBeeATCmd.RN, MM = (ushort)XBeeATCmd.MM, NT = (ushort)XBeeATCmd.NT, NO = (ushort)XBeeATCmd.NO, CE = (ushort)XBeeATCmd.CE, SD = (ushort)XBeeATCmd.SD, A1 = (ushort)XBeeATCmd.A1, A2 = (ushort)XBeeATCmd.A2, EE = (ushort)XBeeATCmd.EE, PL = (ushort)XBeeATCmd.PL, CA = (ushort)XBeeATCmd.CA, SM = (ushort)XBeeATCmd.SM, SO = (ushort)XBeeATCmd.SO, BD = (ushort)XBeeATCmd.BD, RO = (ushort)XBeeATCmd.RO, AP = (ushort)XBeeATCmd.AP, NB = (ushort)XBeeATCmd.NB, PR = (ushort)XBeeATCmd.PR,
                                           D8 = (ushort)XBeeATCmd.D8, D7 = (ushort)XBeeATCmd.D7, D6 = (ushort)XBeeATCmd.D6, D5 = (ushort)XBeeATCmd.D5, D4 = (ushort)XBeeATCmd.D4, D3 = (ushort)XBeeATCmd.D3, D2 = (ushort)XBeeATCmd.D2, D1 = (ushort)XBeeATCmd.D1, D0 = (ushort)XBeeATCmd.D0, IU = (ushort)XBeeATCmd.IU, IT = (ushort)XBeeATCmd.IT, IC = (ushort)XBeeATCmd.IC,
                                           T7 = (ushort)XBeeATCmd.T7, T6 = (ushort)XBeeATCmd.T6, T5 = (ushort)XBeeATCmd.T5, T4 = (ushort)XBeeATCmd.T4, T3 = (ushort)XBeeATCmd.T3, T2 = (ushort)XBeeATCmd.T2, T1 = (ushort)XBeeATCmd.T1, T0 = (ushort)XBeeATCmd.T0,
                                           P0 = (ushort)XBeeATCmd.P0, P1 = (ushort)XBeeATCmd.P1, PT = (ushort)XBeeATCmd.PT, RP = (ushort)XBeeATCmd.RP, DB = (ushort)XBeeATCmd.DB, CC = (ushort)XBeeATCmd.CC
    }

    /// <summary>
    /// Commands whose parameter occupies two bytes. It uses the same casting rule as the one-byte
    /// group, so the values track XBeeATCmd automatically. CE appears here as well as in the
    /// one-byte group.
    /// </summary>
    public enum XBeeATCmd2byte : ushort { ID = (ushort)XBeeATCmd.ID, MY = (ushort)XBeeATCmd.MY, CE = (ushort)XBeeATCmd.CE, SC = (ushort)XBeeATCmd.SC, ST = (ushort)XBeeATCmd.ST, SP = (ushort)XBeeATCmd.SP, DP = (ushort)XBeeATCmd.DP, IR = (ushort)XBeeATCmd.IR, EC = (ushort)XBeeATCmd.EC, EA = (ushort)XBeeATCmd.EA, CT = (ushort)XBeeATCmd.CT, GT = (ushort)XBeeATCmd.GT }

    /// <summary>
    /// Commands whose parameter occupies four bytes. These are the two 32-bit halves of the 64-bit
    /// destination address, set separately: DH holds the high half and DL the low half.
    /// </summary>
    public enum XBeeATCmd4byte : ushort { DH = (ushort)XBeeATCmd.DH, DL = (ushort)XBeeATCmd.DL }

    /// <summary>
    /// Commands that are only queried, so no parameter is sent with them. SH and SL return the two
    /// 32-bit halves of the serial number. DB is also in the one-byte group, so a caller that
    /// checks this group first treats DB as read-only.
    /// </summary>
    public enum XBeeATCmdReadOnly : ushort { SH = (ushort)XBeeATCmd.SH, SL = (ushort)XBeeATCmd.SL, IS = (ushort)XBeeATCmd.IS, VR = (ushort)XBeeATCmd.VR, HV = (ushort)XBeeATCmd.HV, DB = (ushort)XBeeATCmd.DB}

    /// <summary>
    /// Commands sent without a parameter to trigger an action on the module, such as a write, a
    /// reset, a scan or an apply. Their reply, if any, is not a stored setting. RE only changes the
    /// values in use; they persist only after a following WR, so RE is normally followed by WR and
    /// then AC or FR.
    /// </summary>
    public enum XBeeATCmdSetOnly : ushort { WR = (ushort)XBeeATCmd.WR, RE = (ushort)XBeeATCmd.RE, FR = (ushort)XBeeATCmd.FR, AI = (ushort)XBeeATCmd.AI, DA = (ushort)XBeeATCmd.DA, FP = (ushort)XBeeATCmd.FP, AS = (ushort)XBeeATCmd.AS, ED = (ushort)XBeeATCmd.ED, IO = (ushort)XBeeATCmd.IO, CN = (ushort)XBeeATCmd.CN, AC = (ushort)XBeeATCmd.AC }
    #endregion
}
