<?xml version="1.0" encoding="UTF-8"?>
<tileset name="Land" tilewidth="64" tileheight="64" tilecount="48" columns="8">
 <image source="Land.png" width="512" height="384"/>
 <tile id="4">
  <properties>
   <property name="cameraStart" value="x"/>
  </properties>
 </tile>
 <tile id="5">
  <properties>
   <property name="Fog" value="A"/>
  </properties>
 </tile>
 <tile id="6">
  <properties>
   <property name="Fog" value="B"/>
  </properties>
 </tile>
 <tile id="7">
  <properties>
   <property name="Fog" value="C"/>
  </properties>
 </tile>
 <tile id="8">
  <properties>
   <property name="Fog" value="Key_A"/>
  </properties>
 </tile>
 <tile id="9">
  <properties>
   <property name="KeyObject" value="Key_A"/>
  </properties>
 </tile>
</tileset>
