using System.IO;

/// <summary>
/// The host's start message to a player joining its room (event 50): map, game time and weather.
/// </summary>
public class SpawnPointMessage {
	public int map_id;
	public int time;
	public int weather;

	public byte[] Serialize() {
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		w.Write(map_id);
		w.Write(time);
		w.Write(weather);
		return ms.ToArray();
	}

	public static SpawnPointMessage Deserialize(byte[] data) {
		BinaryReader r = new BinaryReader(new MemoryStream(data));
		SpawnPointMessage m = new SpawnPointMessage();
		m.map_id = r.ReadInt32();
		m.time = r.ReadInt32();
		m.weather = r.ReadInt32();
		return m;
	}
}
