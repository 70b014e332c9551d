/*
 * Captures a device's state at LogDate: its status, firmware version, network settings, memory and
 * PLU usage counts, a THD value and an optional RTC time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Diagnostic
    {
        [Key]
        public int Id { get; set; }
        public int DeviceId { get; set; }
        public DateTime LogDate { get; set; }

	    public DeviceStatus Status { get; set; }
	    public string FirmwareVersion { get; set; }
	    public string MacAddress { get; set; }
	    public string IPAddress { get; set; }
	    public string GatewayAddress { get; set; }
	    public string SubnetMask { get; set; }
	    public int MemoryRemain { get; set; }
	    public int MemoryTotal { get; set; }
	    public int PLUUsed { get; set; }
	    public int PLURemain { get; set; }
	    public decimal THD { get; set; }
	    /// <summary>
	    /// RTC is nullable, so a snapshot can leave it out while the other fields still carry
	    /// values.
	    /// </summary>
	    public DateTime? RTC { get; set; }
    }
}
