namespace Zenvatix.Protocol.Mdns {
    /// <summary>
    /// Values are the DNS resource record type codes used on the wire.
    /// </summary>
    internal enum ResourceRecordType {
        A = 0x0001,
        PTR = 0x000c,
        TXT = 0x0010,
        AAAA = 0x001c,
        SRV = 0x0021,
        NSEC = 0x002f,
        OPT = 0x0029,
        ANY = 0x00ff
    }
}
